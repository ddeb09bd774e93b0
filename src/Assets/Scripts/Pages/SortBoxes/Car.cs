/*
 * Delivers three letter boxes on a car and drives it away again. ShowBoxes creates a box per
 * letter from the prefab, puts each in a section with left-over-right layering and slides the car
 * in over 1.2 s, then runs the callback. GoAway slides the car out to AwayPositionx from wherever
 * it is. MoveToStart resets the car and loads the hand texture that CreateBox gives to boxes
 * without one, so it needs to run before ShowBoxes for hint hands to appear. ShowBoxHint starts
 * the hint loop on the box holding a given letter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.ResourcesHelpers;
using Assets.Scripts;
using UnityEngine;
using GameObjectExtendetMethods = Assets.FenvilorLib.Unity3D.StandardClassesExtended.GameObjectExtendetMethods;

namespace Assets.Scripts.Pages.SortBoxes
{
    public class Car : MonoBehaviour
    {
        public float AwayPositionx = 2500;

        public GameObject LeftSection;
        public GameObject CenterSection;
        public GameObject RightSection;
        public GameObject BoxPrefub;
        private Storyboard _carAnimation;

        public float StartX = -640;
        /// <summary>
        /// Null until MoveToStart loads it. Boxes created before that keep a null hint texture.
        /// </summary>
        private Texture Hand;

        /// <summary>
        /// Holds the boxes from the latest ShowBoxes, in left, center, right order.
        /// </summary>
        private readonly List<Box> _boxes = new List<Box>();

        public void ShowBoxes(char leftLetter, char centerLetter, char rightLetter, bool isUpperCase, Action action)
        {
            _boxes.Clear();
            Application.MediaPlayer.PlaySound("effects/Activity4_carMoving", false);
            Box leftBox = CreateBox(leftLetter, isUpperCase);
            Box centerBox = CreateBox(centerLetter, isUpperCase);
            Box rightBox = CreateBox(rightLetter, isUpperCase);
            leftBox.transform.parent = LeftSection.transform;
            centerBox.transform.parent = CenterSection.transform;
            rightBox.transform.parent = RightSection.transform;

            // The left box gets the highest depths, so where boxes overlap it draws over the
            // center box, and the center box draws over the right one. Each answer sits one depth
            // above its background.
            leftBox.Background.depth = 55;
            leftBox.Answer.depth = 56;
            centerBox.Background.depth = 53;
            centerBox.Answer.depth = 54;
            rightBox.Background.depth = 51;
            rightBox.Answer.depth = 52;

            leftBox.MoveToStartPosition();
            centerBox.MoveToStartPosition();
            rightBox.MoveToStartPosition();

            _boxes.Add(leftBox);
            _boxes.Add(centerBox);
            _boxes.Add(rightBox);

            float y = transform.localPosition.y;

            transform.localPosition = new Vector3(StartX, y);
            if (_carAnimation != null)
            {
                Destroy(_carAnimation);
            }
            _carAnimation = gameObject.AddComponent<Storyboard>();
            // The end x is the negated local x of the center section. For example, a center
            // section at x = 150 leaves the car at -150.
            var fromPlace = new DoubleAnimation()
                                {
                                    Duration = TimeSpan.FromMilliseconds(1200),
                                    From = StartX,
                                    To = -CenterSection.transform.localPosition.x
                                };
            // y is captured once, so only x changes during the slide.
            fromPlace.Tick += newX => transform.localPosition = new Vector3((float) newX, y);

            _carAnimation.Children.Add(fromPlace);

            _carAnimation.Completed += (sender, args) =>
                                           {
                                               if (action != null)
                                               {
                                                   action();
                                               }    
                                           };

            _carAnimation.Begin();
        }

        /// <summary>
        /// The box is taken from the prefab and activated. Its letter is set before the hand
        /// texture check, so SetLetter's hide of the hint hand applies to the new box.
        /// </summary>
        private Box CreateBox(char  letter, bool isUpperCase)
        {
            var box = Instantiate(BoxPrefub) as GameObject;
            box.SetActive(true);
            var currentBox = box.GetComponent<Box>();
            currentBox.SetLetter(letter , isUpperCase);
            if (currentBox.HintHand.mainTexture == null)
            {
                currentBox.HintHand.mainTexture = Hand;
            }
            return currentBox;
        }

        /// <summary>
        /// Any entrance animation still running is destroyed first, and the slide starts from the
        /// current x, so it can interrupt ShowBoxes.
        /// </summary>
        public void GoAway(Action action)
        {
            if (_carAnimation != null)
            {
                Destroy(_carAnimation);
            }
            Application.MediaPlayer.PlaySound("effects/Activity4_carMoving", false);
            float y = transform.localPosition.y;
            _carAnimation = gameObject.AddComponent<Storyboard>();
            var fromPlace = new DoubleAnimation()
                                {
                                    Duration = TimeSpan.FromMilliseconds(1200),
                                    From = transform.localPosition.x,
                                    To = AwayPositionx
                                };
            fromPlace.Tick += newX => transform.localPosition = new Vector3((float)newX, y);

            _carAnimation.Children.Add(fromPlace);

            _carAnimation.Completed += (sender, args) =>
            {
                if (action != null)
                {
                    action();
                }
            };

            _carAnimation.Begin();
        }

        public void RemoveBoxes()
        {
            GameObjectExtendetMethods.RemoveAllChild(LeftSection);
            GameObjectExtendetMethods.RemoveAllChild(CenterSection);
            GameObjectExtendetMethods.RemoveAllChild(RightSection);
        }

        /// <summary>
        /// If no box has the letter, nothing happens. With duplicate letters, only the first match
        /// in left, center, right order gets hints.
        /// </summary>
        public void ShowBoxHint(char boxLetter, bool needShowIntroHint)
        {
            var box = _boxes.FirstOrDefault(b => b.GetLettert() == boxLetter);
            if (box == null)
            {
                return;
            }

            box.StartHintLooper(needShowIntroHint);
        }

        /// <summary>
        /// Cancels any car animation, snaps to StartX and keeps the current y.
        /// </summary>
        public void MoveToStart()
        {
            if (_carAnimation!=null)
            {
                Destroy(_carAnimation);
            }
            transform.localPosition = new Vector3(StartX, transform.localPosition.y);
            Hand = ResourcesWrapper.Load("Images/hand.png", TextureFormat.RGBA32, FilterMode.Bilinear) as Texture;
        }
    }
}
