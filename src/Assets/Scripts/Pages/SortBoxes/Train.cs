/*
 * Builds a row of wagons keyed by letter and slides the train so a chosen wagon is centered.
 * InitTrain loads the train image once, sizes it by the graphic coefficient, parks the train at x
 * = -2048, clears the wagons and loads the hint hand texture. AddWagon then places each new wagon
 * further left than the one before, and ShowWagon sets the static CurrentWagon that Box hints aim
 * at, running a 4-second slide with a looped sound that stops on completion or in
 * StopAllAnimations.
 */
using System;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.ResourcesHelpers;
using GameObjectExtendetMethods = Assets.FenvilorLib.Unity3D.StandardClassesExtended.GameObjectExtendetMethods;
using UnityEngine;

namespace Assets.Scripts.Pages.SortBoxes
{
    public class Train : MonoBehaviour
    {
        public GameObject WagonPrefub;
        public GameObject WagonsContainer;
        private Storyboard _trainAnimation;
        public static Wagon CurrentWagon;
        /// <summary>
        /// Holds one wagon per letter. Dictionary.Add throws on a repeated letter, and a lookup of
        /// an unknown letter in ShowWagon throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<char, Wagon> _charWagonMap = new Dictionary<char, Wagon>();
        public UITexture View;
        private Texture Hand;

        public Wagon AddWagon(char letter)
        {
            var wagon = Instantiate(WagonPrefub) as GameObject;
            wagon.SetActive(true);
            wagon.transform.parent = WagonsContainer.transform;
            wagon.transform.localScale = Vector3.one;
            // Each wagon steps left by 0.885 of its sprite width from 750. With width 400, the
            // first wagon sits at -354 + 750 = 396 and the second at -708 + 750 = 42.
            float x = -(_charWagonMap.Count + 1) * wagon.GetComponent<UISprite>().width * 0.885f + 750;
            wagon.transform.localPosition = new Vector3(x, 0);
            var currentWagon = wagon.GetComponent<Wagon>();
            // Hand is null until InitTrain loads it.
            if (currentWagon.HintHand.mainTexture == null)
            {
                currentWagon.HintHand.mainTexture = Hand;
            }
            var wag = wagon.GetComponent<Wagon>();
            wag.SetLetter(letter);
            _charWagonMap.Add(letter, wag);
            // Depths rise with each wagon added, so later wagons draw above earlier ones. The
            // first wagon gets view 11, door 12 and label 13, and the second gets 12, 13 and 14.
            wag.View.depth = 10 + _charWagonMap.Count;
            wag.DoorView.depth = wag.View.depth + 1;
            wag.DoorLabel.depth = wag.DoorView.depth + 1;
            return wag;
        }

        public void ShowWagon(char letter, Action action)
        {
            Application.MediaPlayer.PlayLoopedSound("effects/trainMoving",false);
            if (_trainAnimation != null)
            {
                Destroy(_trainAnimation);
            }
            _trainAnimation = gameObject.AddComponent<Storyboard>();
            // The static field is read by Box.ShowHint to find the hint target.
            CurrentWagon = _charWagonMap[letter];
            // Negating the wagon's local x moves it to the train's parent origin. A wagon at x =
            // 396 puts the train at -396.
            float x = -CurrentWagon.transform.localPosition.x; // задаем тот простор чтоба вагон встал по центру
            float y = transform.localPosition.y;

            var fromPlace = new DoubleAnimation()
                                {
                                    Duration = TimeSpan.FromSeconds(4),
                                    From = transform.localPosition.x,
                                    To = x
                                };

            fromPlace.Tick += newX => transform.localPosition = new Vector3((float)newX, y);

            _trainAnimation.Children.Add(fromPlace);

            _trainAnimation.Completed +=
                (sender, args) =>
                {
                    // The looped movement sound is stopped before the callback runs.
                    Application.MediaPlayer.StopSound("effects/trainMoving");
                        if(action != null)
                        {
                            action();
                        }


                };

            _trainAnimation.Begin();
        }

        public void StopAllAnimations()
        {
            if (_trainAnimation != null)
            { 
                Destroy(_trainAnimation);
            }
            Application.MediaPlayer.StopSound("effects/trainMoving");
        }

        public void InitTrain(int selectedTrain)
        {
            if (_trainAnimation != null)
            {
                Destroy(_trainAnimation);
            }
            var texture = View.mainTexture;
            if (texture == null)
            {
                texture = ResourcesWrapper.Load("Images/sort_boxes/trains/train-" + selectedTrain, TextureFormat.RGBA32, FilterMode.Bilinear) as Texture;
                View.mainTexture = texture;
            }
            // Sizes the view to the texture divided by the coefficient. A 2048 px texture with a
            // coefficient of 2 gives a width of 1024.
            float coef = GraphicCoefficient.GetCoefficient();
            View.width = (int)(texture.width / coef);
            View.height = (int)(texture.height / coef);


            // Parks the train at x = -2048, keeping y, before wagons are rebuilt.
            transform.localPosition = new Vector3(-2048, transform.localPosition.y);
            GameObjectExtendetMethods.RemoveAllChild(WagonsContainer);
            _charWagonMap.Clear();
            Hand = ResourcesWrapper.Load("Images/hand.png", TextureFormat.RGBA32, FilterMode.Bilinear) as Texture;
        }
    }
}
