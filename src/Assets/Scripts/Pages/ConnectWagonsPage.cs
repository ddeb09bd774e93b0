/*
 * Controls the connect-the-wagons activity. Two TrainLine rows put the current letter on their
 * wagons, and the player drags each wagon to the matching train before the trains pull away. When
 * both rows are solved, the speed may rise and a Next button appears. If the trains get away
 * first, the screen fades, the rows reset and the speed may fall. Next moves through letter sets
 * and shows an achievement screen after 'z' or at a set's end, each followed by a timed
 * navigation. Timers and storyboards are components added to this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.Pages;
using Assets.FenvilorLib.Unity3D.ResourcesHelpers;
using Assets.FenvilorLib.Unity3D.StandardClassesExtended;
using Assets.FenvilorLib.Unity3D.Timer;
using Assets.Scripts.Pages.Badges;
using Assets.Scripts.Pages.ConnectWagons;
using Assets.Scripts.Pages.TraceLetters;
using Flurry;
using UnityEngine;

namespace Assets.Scripts.Pages
{
    public class ConnectWagonsPage : PageBase
    {
        public TrainLine TopLine;
        public TrainLine BottomLine;

        /// <summary>
        /// Read by every TrainLine drag handler. It is true during the first-run intro wait and
        /// during fades, so wagons cannot move then; StartTrainsAnimations clears it.
        /// </summary>
        public static bool IsAnimationRun;

        public UISprite ShadowLayout;

        public NextButtonHint NextButton;

        public GameObject HomeButton;

        public PageBase TrainMenuPage;
        public PageBase BadgesPage;

        public GameObject WhistleLayout;
        public new GameObject Whistle;
        public UISprite AchivementsBackground;
        public UITexture GameLayout;

        private LettersSet currentSet;
        private char currentLetter;
        private List<char> allLetters = new List<char>();
        private System.Random random;

        /// <summary>
        /// Bounds and step for the stored speed coefficient. Departure time is the default divided
        /// by it, so with a 12 second default the bounds 1 and 2 give 12 to 6 seconds.
        /// </summary>
        public float MaxSpeedCoeff = 2f;
        public float MinSpeedCoeff = 1f;
        public float StepSpeedCoeff = 0.2f;

        /// <summary>
        /// Lengths of the current runs of correct and incorrect outcomes. Each outcome resets the
        /// other counter.
        /// </summary>
        public int CountCorrectSolutions;
        public int CountIncorrectSolutions;

        /// <summary>
        /// Stays true until the first StartTask after entering the page; that call plays the intro
        /// and waits before starting the trains.
        /// </summary>
        private bool isFirstRun = true;

        private DispatcherTimer hintTimer;
        private Storyboard restartAnimation;
        private DispatcherTimer showTrainTimer;
        private DispatcherTimer achivementTimer;

        private Storyboard achivementAnimation;

        protected override void Awake()
        {
            base.Awake();

            // Both rows share one handler, and it acts only once both report solved.
            TopLine.Solved += Solved;
            BottomLine.Solved += Solved;

            // The tap handler is attached at runtime; every tap goes to OnTapNextTask.
            var button = NextButton.gameObject.AddComponent<UIButtonLockable>();
            button.UseChildLock = false;
            button.Click += delegate(object sender, EventArgs args)
            {
                OnTapNextTask();
            };
        }

        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);

            FlurryAgent.Instance.logEvent("Connect wagons(activity 5): Started.");

            WhistleLayout.gameObject.SetActive(false);

            // Components left from an earlier visit are destroyed so their ticks or completions
            // cannot fire during this one.
            if (hintTimer != null)
            {
                Destroy(hintTimer);
            }

            if (restartAnimation != null)
            {
                Destroy(restartAnimation);
            }

            if (showTrainTimer != null)
            {
                Destroy(showTrainTimer);
            }

            if (achivementTimer != null)
            {
                Destroy(achivementTimer);
            }

            if (achivementAnimation != null)
            {
                Destroy(achivementAnimation);
            }

            // Resetting this makes the intro and the delayed start run again on every visit.
            isFirstRun = true;

            Application.MediaPlayer.StopBackgroundMusic();

            HideNextButton();

            HomeButton.SetActive(true);

            if (hintTimer != null)
            {
                Destroy(hintTimer);
            }

            allLetters = LettersSet.AllLetters();

            // The saved letter is written only in OnTapNextTask, when moving to a new set or
            // unlocking train 6. A value that matches no set's FirstLetter falls back to the first
            // set.
            currentLetter = Application.AppOptions.ConnectWagons_LastLetter;
            currentSet = LettersSet.GetSets()
                .FirstOrDefault(s => s.FirstLetter == currentLetter) ?? LettersSet.GetSets().First();

            FlurryAgent.Instance.logEvent("activity_5_" + currentSet.Name);

            ShowTrainsAndTask();
        }

        public override void OnNavigatedFrom()
        {
            // Besides the page's own timers, both rows' departure storyboards are destroyed, so no
            // departure can complete and restart a round after leaving.
            base.OnNavigatedFrom();

            Application.MediaPlayer.StopAllSounds();

            if (restartAnimation != null)
            {
                Destroy(restartAnimation);
            }

            if (hintTimer != null)
            {
                Destroy(hintTimer);
            }

            if (showTrainTimer != null)
            {
                Destroy(showTrainTimer);
            }

            if (achivementTimer != null)
            {
                Destroy(achivementTimer);
            }

            if (achivementAnimation != null)
            {
                Destroy(achivementAnimation);
            }

            TopLine.DestroyStoryboard();
            BottomLine.DestroyStoryboard();
        }

        private void Solved(object sender, EventArgs e)
        {
            // Each row raises Solved on its own. Only when both are solved is a correct outcome
            // counted, the train sound stopped, the letter's phonics voice queued and Next shown.
            if (TopLine.IsSolved && BottomLine.IsSolved)
            {
                CalculateSpeedCoefficient(true);
                Application.MediaPlayer.StopSound("effects/trainMoving_slow");
                Application.MediaPlayer.DeferredSoundPlay("voices/phonics_5/" + currentLetter, 300, false);
                ShowNextButton();
            }
        }

        private void ShowNextButton()
        {
            NextButton.gameObject.SetActive(true);
            NextButton.Begin(GameLayout.transform.localScale.x);
        }

        private void HideNextButton()
        {
            NextButton.Stop();
            NextButton.gameObject.SetActive(false);
        }

        private void OnTapNextTask()
        {
            HideNextButton();

            if (showTrainTimer != null)
            {
                Destroy(showTrainTimer);
            }

            // Both navigation timers are created on every tap, but only the branch that shows an
            // achievement screen starts one. The other stays idle until the next tap or page exit
            // destroys it.
            showTrainTimer = gameObject.AddComponent<DispatcherTimer>();
            showTrainTimer.Interval = TimeSpan.FromMilliseconds(5500);
            showTrainTimer.Tick += delegate
            {
                showTrainTimer.Stop();
                ApplicationBase.NavigationController.NavitageTo(TrainMenuPage);
            };

            if (achivementTimer != null)
            {
                Destroy(achivementTimer);
            }

            achivementTimer = gameObject.AddComponent<DispatcherTimer>();
            achivementTimer.Interval = TimeSpan.FromMilliseconds(3000);
            achivementTimer.Tick += delegate
            {
                achivementTimer.Stop();
                WhistleLayout.gameObject.SetActive(false);
                ApplicationBase.NavigationController.NavitageTo(BadgesPage, new BadgesPageNavigationArgs(true));
            };

            //
            // Change train or navigate to trace letters page
            //
            if (currentLetter == 'z' && !Application.AppOptions.MenuEnabledTrain6)
            {
                FlurryAgent.Instance.logEvent("unlocked train " + 6);
                Application.AppOptions.MenuEnabledTrain6 = true;
                Application.AppOptions.NeedShowNewTrain = 6;
                currentLetter = 'a';
                Application.AppOptions.ConnectWagons_LastLetter = currentLetter;
                Application.MediaPlayer.PlaySound("voices/won_engine");
                ShowAchivements();
                showTrainTimer.Begin();
                return;
            }

            // The letter advances by character code, e.g. 'c' to 'd'. Passing the set's LastLetter
            // moves to the next set's first letter, or to 'a' when NextSetFirstLetter is null.
            currentLetter = (char) (currentLetter + 1);
            if (currentLetter > currentSet.LastLetter)
            {
                currentLetter = currentSet.NextSetFirstLetter ?? 'a';
                Application.AppOptions.ConnectWagons_LastLetter = currentLetter;
                currentSet = LettersSet.GetSets()
                    .FirstOrDefault(s => s.FirstLetter == currentLetter) ?? LettersSet.GetSets().First();

                FlurryAgent.Instance.logEvent("activity_5_" + currentSet.Name);

                // Until train 6 is unlocked, finishing a set shows a badge screen and opens the
                // badges page after 3 s. random.Next(3) + 1 picks won_badge1, won_badge2 or
                // won_badge3.
                if (!Application.AppOptions.MenuEnabledTrain6)
                {
                    var r = random.Next(3) + 1;
                    Application.MediaPlayer.PlaySound("voices/won_badge" + r);
                    ShowAchivements();
                    achivementTimer.Begin();
                    return;
                }
            }

            // Otherwise the screen fades out, the new letter's round is laid out while the screen
            // is dark, then it fades back in and the trains start.
            ShowRestartAnimation(() => { PrepareTask(); FinishRestartAnimation(StartTask); });
            
        }

        private void ShowAchivements()
        {
            Debug.Log("Show achivements");
            HomeButton.SetActive(false);
            HideNextButton();
            // The background starts fully transparent and fades over 1 s to alpha 220/300, about
            // 0.73. Whistle appears only after that fade completes.
            AchivementsBackground.color = new Color(0, 0, 0, 0);
            WhistleLayout.gameObject.SetActive(true);
            if (achivementAnimation != null)
            {
                Destroy(achivementAnimation);
            }

            achivementAnimation = gameObject.AddComponent<Storyboard>();
            var animation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(1000),
                To = (255f / 255f) * (220f / 300f),
            };
            animation.Tick += delegate(object alpha) { AchivementsBackground.color = new Color(0, 0, 0, (float) alpha); };
            achivementAnimation.Children.Add(animation);
            achivementAnimation.Completed += delegate { Whistle.SetActive(true); };
            achivementAnimation.Begin();
        }

        private void ShowTrainsAndTask()
        {
            // The train pictures are set first, then letters and positions, then the start, which
            // may be delayed.
            ShowSelectedTrain();
            PrepareTask();
            StartTask();
        }

        private void PrepareTask()
        {
            MoveTrainsAndWafonsOnStartPosition();
            ShowLetters();
        }

        private void StartTask()
        {
            // On the first run after entering, the trains wait 4 s while the intro voice plays.
            // For letter 'a', the top row's wagon hint plays first and starts the trains when it
            // finishes. Later calls start the trains at once.
            if (isFirstRun)
            {
                isFirstRun = false;

                IsAnimationRun = true;

                if (hintTimer != null)
                {
                    Destroy(hintTimer);
                }

                hintTimer = gameObject.AddComponent<DispatcherTimer>();
                hintTimer.Interval = TimeSpan.FromSeconds(4);
                hintTimer.Tick += delegate 
                {
                    if (currentLetter == 'a')
                    {
                        TopLine.ShowHintAnimaton(StartTrainsAnimations);
                    }
                    else
                    {
                        StartTrainsAnimations();
                    }
                    // The timer destroys itself after its one tick.
                    Destroy(hintTimer);
                };

                hintTimer.Begin();
                Application.MediaPlayer.DeferredSoundPlay("voices/Activity5_intro", 500);
                return;
            }

            StartTrainsAnimations();
        }

        private void StartTrainsAnimations()
        {
            Debug.Log("start train animations");

            // Speed is reapplied from the stored coefficient before each departure, and
            // IsAnimationRun is cleared so the wagons can be dragged.
            SetTrainsSpeed();

            IsAnimationRun = false;
            TopLine.StartTrainAnimation(RestartCurrentTask);
            BottomLine.StartTrainAnimation(RestartCurrentTask);
            Application.MediaPlayer.PlayLoopedSound("effects/trainMoving_slow", false);
        }

        private void RestartCurrentTask()
        {
            // Runs when a row's departure completes. The screen fades out; then letters and
            // positions reset and it fades in. After that, an incorrect outcome is counted, the
            // hint voice plays, the trains restart and the shadow is hidden.
            ShowRestartAnimation(()=> {FinishRestartAnimation(()=> {
                CalculateSpeedCoefficient(false);
                Application.MediaPlayer.PlaySound("voices/Activity5_hint", false);
                StartTrainsAnimations();
                ShadowLayout.gameObject.SetActive(false);
            });} );
        }

        private void CalculateSpeedCoefficient(bool isCorrectSolution)
        {
            if (isCorrectSolution)
            {
                CountCorrectSolutions++;
                CountIncorrectSolutions = 0;
            }
            else
            {
                CountCorrectSolutions = 0;
                CountIncorrectSolutions++;
            }

            var prevSpeedCoefficient = Application.AppOptions.ConnectWagonsSpeedCoeff;
            var settingSpeedCoefficient = 0f;

            // Two correct outcomes in a row raise the coefficient by the step, capped at
            // MaxSpeedCoeff: 1.0 becomes 1.2. The counter then resets, so a third correct alone
            // does not raise it again.
            if (CountCorrectSolutions >= 2)
            {
                CountCorrectSolutions = 0;
                settingSpeedCoefficient = prevSpeedCoefficient + StepSpeedCoeff;
                settingSpeedCoefficient = Mathf.Min(MaxSpeedCoeff, settingSpeedCoefficient);
                Application.AppOptions.ConnectWagonsSpeedCoeff = settingSpeedCoefficient;

                SetTrainsSpeed();
            }

            // Two failures in a row lower it by the step, floored at MinSpeedCoeff: 1.2 becomes
            // 1.0, and 1.0 stays 1.0.
            if (CountIncorrectSolutions >= 2)
            {
                CountIncorrectSolutions = 0;
                settingSpeedCoefficient = prevSpeedCoefficient - StepSpeedCoeff;
                settingSpeedCoefficient = Mathf.Max(MinSpeedCoeff, settingSpeedCoefficient);
                Application.AppOptions.ConnectWagonsSpeedCoeff = settingSpeedCoefficient;

                SetTrainsSpeed();
            }
        }

        private void SetTrainsSpeed()
        {
            // Example: a 12 second default with coefficient 1.2 gives 10 seconds for each row.
            TopLine.TrainsAwayTimeSeconds = TopLine.DefaultTrainsAwayTimeSeconds / Application.AppOptions.ConnectWagonsSpeedCoeff;
            BottomLine.TrainsAwayTimeSeconds = BottomLine.DefaultTrainsAwayTimeSeconds / Application.AppOptions.ConnectWagonsSpeedCoeff;
        }

        private void ShowRestartAnimation(Action action)
        {
            Debug.Log("ShowRestartAnimation");
            // Freezes the wagons and stops the looped train sound. The shadow then animates to
            // alpha 1 over 1 s.
            IsAnimationRun = true;
            Application.MediaPlayer.StopSound("effects/trainMoving_slow");
            ShadowLayout.gameObject.SetActive(true);
            if (restartAnimation != null)
            {
                Destroy(restartAnimation);
            }

            restartAnimation = gameObject.AddComponent<Storyboard>();
            var animation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(1000),
                To = 1f,
            };
            animation.Tick += delegate(object alpha) { ShadowLayout.color = new Color(0, 0, 0, (float)alpha); };
            restartAnimation.Children.Add(animation);
            restartAnimation.Begin();
            restartAnimation.Completed += delegate
            {
                // When IsActiv is false the action is skipped, so a fade that ends after
                // navigation cannot lay out or start a round.
                if (!IsActiv)
                {
                    return;
                }

                if (action != null)
                {
                    action();
                }
            };
        }

        private void FinishRestartAnimation(Action action)
        {
            // Letters and positions are reset while the shadow is still opaque, which hides the
            // swap. IsSolved is cleared again so drags count in the new round.
            ShowLetters();
            MoveTrainsAndWafonsOnStartPosition();

            TopLine.IsSolved = false;
            BottomLine.IsSolved = false;

            if (restartAnimation != null)
            {
                Destroy(restartAnimation);
            }

            restartAnimation = gameObject.AddComponent<Storyboard>();
            // The shadow animates from alpha 1 over 1 s, the reverse of ShowRestartAnimation. The
            // action runs only after this fade completes.
            var animation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(1000),
                From = 1f,
            };
            animation.Tick += delegate(object alpha) { ShadowLayout.color = new Color(0, 0, 0, (float)alpha); };
            restartAnimation.Children.Add(animation);
            restartAnimation.Completed += delegate
            {
                if (!IsActiv)
                {
                    return;
                }

                if (action != null)
                {
                    action();
                }
            };
            restartAnimation.Begin();
        }

        private void ShowLetters()
        {
            TopLine.IsSolved = false;
            BottomLine.IsSolved = false;

            // Taking three letters and removing the current one leaves at least two, enough for
            // one wrong letter per row. allLetters needs at least three entries, or GetRange
            // throws.
            var letters = GetRandomElements(new List<char>(allLetters), 3);
            if (letters.Contains(currentLetter))
            {
                letters.Remove(currentLetter);
            }
            letters.Shuffle();

            ShowLetters(TopLine, currentLetter, letters[0]);
            ShowLetters(BottomLine, currentLetter, letters[1]);
        }

        private void ShowLetters(TrainLine trainLine, char currentLetter, char incorrectLetter)
        {
            // One Random is created on the first call and kept, so the two rows filled in the same
            // millisecond do not draw the same side; OnTapNextTask uses this field, so ShowLetters
            // must run at least once before it.
            random = random ?? new System.Random();
            // Next(2) returns 0 or 1. 0 puts the correct letter on the left train, 1 puts it on
            // the right.
            var rnd = random.Next(2);
            var leftLetter = (rnd < 1) ? currentLetter : incorrectLetter;
            var rightLetter = (rnd >= 1) ? currentLetter : incorrectLetter;

            trainLine.SetLetters(leftLetter, currentLetter, rightLetter);
        }

        private List<char> GetRandomElements(IEnumerable<char> sourceList, int count)
        {
            // The shuffle works on a copy, so the source sequence is not reordered.
            var xList = new List<char>(sourceList);
            xList.Shuffle();
            return xList.GetRange(0, count);
        }

        private void MoveTrainsAndWafonsOnStartPosition()
        {
            // Each wagon goes back to x = 0, and each train goes back to its StartXPosition.
            TopLine.Wagon.MoveToStart();
            TopLine.LeftTrain.MoveToStart();
            TopLine.RightTrain.MoveToStart();

            BottomLine.Wagon.MoveToStart();
            BottomLine.LeftTrain.MoveToStart();
            BottomLine.RightTrain.MoveToStart();
        }

        private void ShowSelectedTrain()
        {
            // Both rows use the train picture chosen in the menu, and that index must be a key of
            // the TrainLine layout maps.
            var viewIndex = Application.AppOptions.MenuSelectedTrain;
            TopLine.SetTrainView(viewIndex);
            BottomLine.SetTrainView(viewIndex);
        }
    }
}
