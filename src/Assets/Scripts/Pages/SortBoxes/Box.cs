/*
 * A draggable letter box in the sort-boxes activity. It shows a letter image, shrinks as it rises
 * toward TopPositionY, glides back to StartPosition when released, and can be parked on a wagon.
 * Input arrives through OnPress and OnDrag, which share the static _activBox slot so only one box
 * moves at a time, and the static IsDraggable flag, which a running hint turns off. Hint timers
 * and the hint flag are static, so StartHintLooper on one box replaces the timers of any other
 * box, and the first drag on any box stops them all.
 */
using System;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Timer;
using Assets.Scripts;
using UnityEngine;

namespace Assets.Scripts.Pages.SortBoxes
{
    public class Box : MonoBehaviour
    {
        /// <summary>
        /// Shared by every box. ShowHint sets it false while the hint slide plays, and the hint's
        /// completion sets it back to true.
        /// </summary>
        public static bool IsDraggable;
        private char _letter;
        /// <summary>
        /// Local position under the car section the box is parented to. SetScale also uses its y as
        /// the point where shrinking starts.
        /// </summary>
        public Vector3 StartPosition = new Vector3(7, 210);

        /// <summary>
        /// SetScale's linear branch subtracts a fixed 0.45, so at TopPositionY it lands on this
        /// value only when MinScale is 0.55.
        /// </summary>
        public float MinScale = 0.55f;
        public UISprite Answer;

        public UISprite Background;

        public Vector2 AnswerImageMaxSize = new Vector2(192, 123);
        public BoxCollider BoxCollider;
        public float TopPositionY = 360;
        /// <summary>
        /// MoveToWagon clamps the box's x to the range MinXTargetPosition..MaxXTargetPosition in
        /// the wagon's local space.
        /// </summary>
        public float MinXTargetPosition = 220;
        public float MaxXTargetPosition = 280;
        public UITexture HintHand;
        /// <summary>
        /// Set by the first box pressed while the slot is empty and cleared on release. OnDrag
        /// ignores every other box.
        /// </summary>
        private static Box _activBox;
        /// <summary>
        /// AnimateOnStart divides distance by this speed to get the return time: 200 px of distance
        /// gives 0.5 s.
        /// </summary>
        private double _boxSpeed = 400; // px in seconds

        /// <summary>
        /// Both timers are components on whichever box created them. Because the fields are static,
        /// a later box can stop or destroy a timer that another box owns.
        /// </summary>
        private static DispatcherTimer _animationBoxHintTimer;
        private static DispatcherTimer _boxHintTimer;
        private static bool _needShowHint;
        private Storyboard _hintAnimation;
        private Storyboard _boxAnimation;
        private bool _onWagon = false;
        private string _case;

        /// <summary>
        /// Builds the sprite name from case and letter, so 'a' in upper case gives "image-upper-a".
        /// Any leftover timers and storyboards are destroyed, including the static timers even when
        /// another box created them.
        /// </summary>
        public void SetLetter(char letter, bool isUpperCase)
        {
            _letter = letter;
            HintHand.gameObject.SetActive(false);

            _case = isUpperCase ? "upper" : "lower";
            Answer.spriteName = "image-" + _case + "-" + _letter;

            // для очистки таймера у коробок, которые могут существовать долгое время
            if (_animationBoxHintTimer != null)
            {
                Destroy(_animationBoxHintTimer);
            }

            if (_boxHintTimer != null)
            {
                Destroy(_boxHintTimer);
            }

            if (_hintAnimation != null)
            {
                Destroy(_hintAnimation);
            }

            if (_boxAnimation != null)
            {
                Destroy(_boxAnimation);
            }
        }

        public char GetLettert()
        {
            return _letter;
        }

        public void MoveToStartPosition()
        {
            transform.localScale = Vector3.one;
            transform.localPosition = StartPosition;
        }

        /// <summary>
        /// Replaces any running return animation. The duration scales with distance at _boxSpeed,
        /// and each tick moves the box and rescales it from its y. The storyboard destroys itself
        /// when it completes.
        /// </summary>
        private void AnimateOnStart()
        {
            if (_boxAnimation != null)
            {
                Destroy(_boxAnimation);
            }
            _boxAnimation = gameObject.AddComponent<Storyboard>();
            var distance = Vector3.Distance(StartPosition, transform.localPosition);
            var animation = new Vector3Animation
                                {   
                                    Duration = TimeSpan.FromSeconds(Math.Abs(distance) / _boxSpeed),
                                    From = transform.localPosition,
                                    To = StartPosition
                                };
            animation.Tick += newPosition =>
            {
                var position = (Vector3) newPosition;
                transform.localPosition = position;
                SetScale(position.y);
            };
            _boxAnimation.Children.Add(animation);
            _boxAnimation.Completed += (sender, args) =>
                                           {
                                               Destroy(_boxAnimation);
                                           };
            _boxAnimation.Begin();
        }

        /// <summary>
        /// Stops only the return animation. A running hint slide keeps going.
        /// </summary>
        public void StopAnimation()
        {
            if (_boxAnimation != null)
            {
                _boxAnimation.Stop();
            }
        }

        /// <summary>
        /// Sets the static flag that lets the next drag on any box stop the hint timers.
        /// </summary>
        public void StartHintLooper(bool needShowIntroHint)
        {
            _needShowHint = true;
            RestartHintLooper(needShowIntroHint);
        }

        /// <summary>
        /// The intro sound line plays once, the first time any box starts hints, because the flag
        /// lives in AppOptions. Old timers are stopped and then destroyed before new ones are
        /// added, so only one pair runs at a time.
        /// </summary>
        private void RestartHintLooper(bool needShowIntroHint)
        {
            if (!Application.AppOptions.SortBoxes_IntroSounded)
            {
                Application.AppOptions.SortBoxes_IntroSounded = true;
                Application.MediaPlayer.PlaySoundsLine("voices/activity4_phonicsBox", "voices/phonics/" + _letter);
            }

            StopHintLooper();
            if (needShowIntroHint)
            {

                if (_animationBoxHintTimer != null)
                {
                    Destroy(_animationBoxHintTimer);
                }   
                // One-shot timer: it shows the hint after 6 seconds and destroys itself inside its
                // own tick, so it fires once.
                _animationBoxHintTimer = gameObject.AddComponent<DispatcherTimer>();
                _animationBoxHintTimer.Interval = TimeSpan.FromSeconds(6);
                _animationBoxHintTimer.Tick += (sender, args) =>
                {
                    ShowHint();
                    Destroy(_animationBoxHintTimer);

                };
                _animationBoxHintTimer.Begin();
            }


            if (_boxHintTimer != null)
            {
                Destroy(_boxHintTimer);
            }
            // Looped timer: every 15 seconds it replays the letter sound and slides the box as a
            // hint, until StopHintLooper runs.
            _boxHintTimer = gameObject.AddComponent<DispatcherTimer>();
            _boxHintTimer.Interval = TimeSpan.FromSeconds(15);
            _boxHintTimer.IsLooped = true;
            _boxHintTimer.Tick += (sender, args) =>
            {
                Application.MediaPlayer.PlaySoundsLine("voices/activity4_phonicsBox", "voices/phonics/" + _letter);
                ShowHint();
            };
            _boxHintTimer.Begin();
        }

        private void StopHintLooper()
        {
            if (_animationBoxHintTimer != null)
                _animationBoxHintTimer.Stop();
            if (_boxHintTimer != null)
                _boxHintTimer.Stop();
        }

        /// <summary>
        /// Blocks dragging and shows the hand above the answer sprite. It then slides the box over
        /// 1 second by the offset toward the current wagon's box area and, on completion,
        /// re-enables dragging, hides the hand and sends the box back to StartPosition.
        /// </summary>
        private void ShowHint()
        {
            IsDraggable = false;
            HintHand.gameObject.SetActive(true);
            HintHand.depth = Answer.depth + 1;
            if (_hintAnimation != null)
            {
                Destroy(_hintAnimation);
            }
            var parent = transform.parent;
            var wagon = Train.CurrentWagon;
            // Setting transform.parent keeps the world position, so while the box is under the
            // wagon, localPosition is in wagon space. That lets the offset to PlaceForBoxes.center
            // be taken there before the original parent is restored.
            transform.parent = wagon.transform;
            var target = wagon.PlaceForBoxes.center - transform.localPosition;
            transform.parent = parent;

            _hintAnimation = gameObject.AddComponent<Storyboard>();
            var fromPlace = new Vector3Animation()
                                {
                                    Duration = TimeSpan.FromMilliseconds(1000),
                                    From = transform.localPosition,
                                    To =
                                        transform.localPosition + target
                                };

            fromPlace.Tick += newPosition =>
            {
                var position = (Vector3) newPosition;
                transform.localPosition = position;
                SetScale(position.y);
            };

            _hintAnimation.Children.Add(fromPlace);

            _hintAnimation.Completed +=
                (sender, args) =>
       {
           IsDraggable = true;
           HintHand.gameObject.SetActive(false);
           AnimateOnStart();
           Destroy(_hintAnimation);
       };

            _hintAnimation.Begin();
        }


        /// <summary>
        /// Interpolates linearly from scale 1 at StartPosition.y down to MinScale at TopPositionY.
        /// With the defaults (210 and 360), y = 285 gives 1 - 75/150 * 0.45 = 0.775. Below 210 the
        /// scale is 1, and above 360 it is MinScale.
        /// </summary>
        private void SetScale(float y)
        {
            float left = StartPosition.y;
            float right = TopPositionY;

            float scale;
            if (y < left)
            {
                scale = 1;
            }
            else if (y > right)
            {
                scale = MinScale;
            }
            else
            {
                scale = 1 - (y - left) / (right - left) * 0.45f;
            }


            transform.localScale = Vector2.one * scale;
        }

        /// <summary>
        /// The hint stop runs before the draggability checks, so even a blocked drag ends the hint
        /// timers.
        /// </summary>
        private void OnDrag(Vector2 delta)
        {
            if (_needShowHint)
            {
                _needShowHint = false;
                StopHintLooper();
            }

            if (!IsDraggable || _onWagon)
            {
                return;
            }

            if (_activBox != this)
            {
                return;
            }

            // The drag delta is divided by the page's scale coefficient to turn it into this box's
            // local units.
            transform.localPosition += (Vector3)delta / SortBoxesPage.ScaleCoeff;
            SetScale(transform.localPosition.y);
        }


        private void OnPress(bool isDown)
        {
            // The held box is still released while a hint runs, so its collider and the active
            // box slot are given back.
            if ((!IsDraggable && _activBox != this) || _onWagon)
            {
                return;
            }

            // The collider is off while the box is held and back on at release.
            BoxCollider.enabled = !isDown;
            if (IsDraggable && !isDown)
            {
                // Releasing a draggable box always sends it back to StartPosition. MoveToWagon
                // then takes over if the box is placed on a wagon.
                AnimateOnStart();
            }

            if (isDown && _activBox == null)
            {
                _activBox = this;
                // Only the press that claims the empty slot plays the letter sound, for example
                // "voices/phonics/a-upper".
                Application.MediaPlayer.PlaySound("voices/phonics/" + _letter + "-" + _case);
            }

            if (!isDown)
            {
                _activBox = null;
            }
        }

        /// <summary>
        /// Parents the box to the wagon at MinScale and clamps x, so with the defaults x = 300
        /// becomes 280 and x = 100 becomes 220. Setting _onWagon and turning off the collider make
        /// every later press and drag return early. The depths come from the caller, with the
        /// answer one above the background.
        /// </summary>
        public void MoveToWagon(Wagon wagon, float positionY, int depth)
        {
            transform.parent = wagon.transform;
            transform.localScale = Vector2.one * MinScale;
            float x = transform.localPosition.x;
            x = Mathf.Min(x, MaxXTargetPosition);
            x = Math.Max(x, MinXTargetPosition);
            transform.localPosition = new Vector3(x, positionY);
            _onWagon = true;
            BoxCollider.enabled = false;
            Background.depth = depth;
            Answer.depth = depth+1;
            Application.MediaPlayer.PlaySound("effects/box sound for activity 4");
        }
    }
}
