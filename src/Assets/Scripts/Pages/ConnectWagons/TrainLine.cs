/*
 * Runs one row of the game: a wagon sits between a left and a right train, and each of the three
 * carries a letter. Dragging the wagon moves it sideways, clamped between the two trains' coupling
 * points. Reaching a train whose letter equals the wagon's stops the departure, sets IsSolved and
 * raises Solved. StartTrainAnimation drives both trains apart over TrainsAwayTimeSeconds and calls
 * the given action when its storyboard completes. Drags are ignored while IsSolved or the
 * page-wide ConnectWagonsPage.IsAnimationRun is set.
 */
using System;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Timer;
using UnityEngine;

namespace Assets.Scripts.Pages.ConnectWagons
{
    public class TrainLine : MonoBehaviour
    {
        /// <summary>
        /// Layout for each left train picture, keyed by the view index 1 to 6 that SetTrainView
        /// receives. An index missing here throws KeyNotFoundException there. Every left entry uses
        /// ConnectX 74.
        /// </summary>
        private static readonly Dictionary<int, TrainParams> LeftTrainParamsMap = new Dictionary<int, TrainParams>
        {
            {
                1, new TrainParams
                {
                    LetterPosition = new Vector2(-67f, 110f),
                    ContainerSize = new Vector2(72f, 93f),
                    ConnectX = 74f
                }
            },
            {
                2, new TrainParams
                {
                    LetterPosition = new Vector2(-70f, 118f),
                    ContainerSize = new Vector2(72f, 93f),
                    ConnectX = 74f
                }
            },
            {
                3, new TrainParams
                {
                    LetterPosition = new Vector2(-67f, 107f),
                    ContainerSize = new Vector2(73f, 115f),
                    ConnectX = 74f
                }
            },
            {
                4, new TrainParams
                {
                    LetterPosition = new Vector2(-62f, 125f),
                    ContainerSize = new Vector2(80f, 100f),
                    ConnectX = 74f
                }
            },
            {
                5, new TrainParams
                {
                    LetterPosition = new Vector2(-59f, 118f),
                    ContainerSize = new Vector2(85f, 90f),
                    ConnectX = 74f
                }
            },
            {
                6, new TrainParams
                {
                    LetterPosition = new Vector2(-65f, 95f),
                    ContainerSize = new Vector2(71f, 102f),
                    ConnectX = 74f
                }
            },
        };
        /// <summary>
        /// Right-train layouts with the same keys and nearly the same container sizes as the left
        /// map. Here ConnectX varies by picture, from 38 to 46.
        /// </summary>
        private static readonly Dictionary<int, TrainParams> RightTrainParamsMap = new Dictionary<int, TrainParams>
        {
            {
                1, new TrainParams
                {
                    LetterPosition = new Vector2(115f, 114f),
                    ContainerSize = new Vector2(73f, 94f),
                    ConnectX = 46f
                }
            },
            {
                2, new TrainParams
                {
                    LetterPosition = new Vector2(110f, 120f),
                    ContainerSize = new Vector2(72f, 93f),
                    ConnectX = 38f
                }
            },
            {
                3, new TrainParams
                {
                    LetterPosition = new Vector2(115f, 105f),
                    ContainerSize = new Vector2(73f, 115f),
                    ConnectX = 43f
                }
            },
            {
                4, new TrainParams
                {
                    LetterPosition = new Vector2(107f, 120f),
                    ContainerSize = new Vector2(80f, 100f),
                    ConnectX = 43f
                }
            },
            {
                5, new TrainParams
                {
                    LetterPosition = new Vector2(106f, 120f),
                    ContainerSize = new Vector2(85f, 90f),
                    ConnectX = 43f
                }
            },
            {
                6, new TrainParams
                {
                    LetterPosition = new Vector2(115f, 98f),
                    ContainerSize = new Vector2(71f, 102f),
                    ConnectX = 40f
                }
            },
        };

        public Train LeftTrain;
        public Train RightTrain;
        public Wagon Wagon;

        /// <summary>
        /// MarkAsSolved sets this, and the page clears it before each round. While it is true,
        /// drags no longer move the wagon.
        /// </summary>
        public bool IsSolved = false;

        private Storyboard trainAnimation;

        /// <summary>
        /// Duration of the departure. The page overwrites it with DefaultTrainsAwayTimeSeconds
        /// divided by the stored speed coefficient, e.g. 12 / 1.5 = 8 seconds.
        /// </summary>
        public float TrainsAwayTimeSeconds = 12f;
        public float DefaultTrainsAwayTimeSeconds = 12f;

        public event EventHandler Solved;

        private void Awake()
        {
            // The wagon's drag events are hooked up once here. Only the x part of each delta is
            // used.
            var uiEventListener = UIEventListener.Get(Wagon.gameObject);
            uiEventListener.onDrag += OnWagonDrag;
        }

        public void DestroyStoryboard()
        {
            if (trainAnimation != null)
            {
                DestroyImmediate(trainAnimation);
            }
        }

        private void OnWagonDrag(GameObject go, Vector2 delta)
        {
            if (IsSolved || ConnectWagonsPage.IsAnimationRun)
            {
                return;
            }

            var x = Wagon.transform.localPosition.x + delta.x;            
            var minX = MinX();
            var maxX = MaxX();

            // Hitting a bound clamps the wagon there. It counts as solved only if that train's
            // letter matches the wagon's; otherwise the wagon just stops at the bound and can be
            // dragged back.
            if (x < minX)
            {
                x = minX;
                if (LeftTrain.GetLetter().Equals(Wagon.GetLetter()))
                {
                    MarkAsSolved();
                }
            }
            if (x > maxX)
            {
                x = maxX;
                if (RightTrain.GetLetter().Equals(Wagon.GetLetter()))
                {
                    MarkAsSolved();
                }
            }
            Wagon.transform.localPosition = new Vector3(x, Wagon.transform.localPosition.y);
        }

        private void MarkAsSolved()
        {
            Application.MediaPlayer.PlaySound("effects/Activity5_attach", false);

            // Stopping the departure freezes both trains where they are. IsSolved is set before
            // Solved is raised, so the page's handler already sees this row as finished.
            if (trainAnimation != null)
            {
                trainAnimation.Stop();
            }

            IsSolved = true;
            OnSolved();
        }

        private float MaxX()
        {
            // Right bound: right train x plus its ConnectX, minus 45% of the wagon width. With the
            // right train at 300, ConnectX 46 and a 200 wide wagon, the wagon stops at 300 + 46 -
            // 90 = 256.
            return RightTrain.transform.localPosition.x + RightTrain.ConnectX - Wagon.WagonTexture.width * (45f / 100f);
        }

        private float MinX()
        {
            // Mirror of MaxX. A left train at -300 with ConnectX 74 and a 200 wide wagon gives
            // -300 - 74 + 90 = -284.
            return LeftTrain.transform.localPosition.x - LeftTrain.ConnectX + Wagon.WagonTexture.width * (45f / 100f);
        }

        protected virtual void OnSolved()
        {
            var handler = Solved;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The view index picks both the image names and the layout entries, so both must exist for
        /// the same index.
        /// </summary>
        public void SetTrainView(int viewIndex)
        {

            //
            // Left train
            //
            LeftTrain.SetView("Images/connect_wagons/trains/left/train-" + viewIndex);
            LeftTrain.SetContainer(LeftTrainParamsMap[viewIndex]);
            //
            // Right train
            //
            RightTrain.SetView("Images/connect_wagons/trains/right/train-" + viewIndex);
            RightTrain.SetContainer(RightTrainParamsMap[viewIndex]);
        }

        /// <summary>
        /// The wagon always carries centerLetter. The page passes the target letter here and also
        /// puts it on one of the two trains.
        /// </summary>
        public void SetLetters(char leftLetter, char centerLetter, char rightLetter)
        {
            LeftTrain.SetLetter(leftLetter);
            RightTrain.SetLetter(rightLetter);
            Wagon.SetLetter(centerLetter);
        }

        /// <summary>
        /// The action is passed on only when the wagon has a HintAnimation. The wagon runs it
        /// later, from HintFinished.
        /// </summary>
        public void ShowHintAnimaton(Action action)
        {
            if (Wagon.HintAnimation != null)
            {
                Wagon.ShowHintAnimation(action);
            }
        }

        public void StartTrainAnimation()
        {
            StartTrainAnimation(null);
        }

        public void StartTrainAnimation(Action action)
        {
            // Any earlier storyboard is destroyed before a new one is added, so each row runs at
            // most one departure at a time.
            if (trainAnimation != null)
            {
                Destroy(trainAnimation);
            }

            trainAnimation = gameObject.AddComponent<Storyboard>();

            var duration = TimeSpan.FromSeconds(TrainsAwayTimeSeconds);
            var animation = new DoubleAnimation
            {
                Duration = duration,
                To = 3.7f * 100f,
            };

            var leftTrainTransform = LeftTrain.transform;
            var rightTrainTransform = RightTrain.transform;

            // Each tick moves the left train left and the right train right by the same animated
            // value, up to 370 units. The offset is measured from StartXPosition, not from the
            // current position.
            animation.Tick += delegate(object path)
            {
                leftTrainTransform.localPosition = new Vector3(LeftTrain.StartXPosition - (float)path, leftTrainTransform.localPosition.y);
                rightTrainTransform.localPosition = new Vector3(RightTrain.StartXPosition + (float)path, rightTrainTransform.localPosition.y);
            };

            trainAnimation.Children.Add(animation);
            // The page passes RestartCurrentTask here, so a departure that completes restarts the
            // round.
            trainAnimation.Completed += (sender, args) =>
            {
                if (action != null)
                {
                    action();
                }
            };
            trainAnimation.Begin();
        }
    }

    /// <summary>
    /// Layout record that SetContainer copies into a Train: the letter container's position and
    /// size, and the coupling offset.
    /// </summary>
    public class TrainParams
    {
        public Vector2 LetterPosition;
        public Vector2 ContainerSize;
        public float ConnectX;
    }
}
