/*
 * Drives the box-sorting activity one letter at a time, resuming from the letter saved in the app
 * options. Each visit sets up the train, brings the current letter's wagon forward, then runs two
 * rounds. In the uppercase round the door must be opened before a box can load; the lowercase
 * round uses a fresh car of boxes. The wagon's FirstBoxLoaded and Solved events advance the
 * rounds, and solving ends with the car leaving, the door closing and a next button. Tapping that
 * button advances the letter; at the end of a set or after 'z', it shows the achievements overlay
 * and navigates away on timers.
 */
using System;
using System.Linq;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.Pages;
using Assets.FenvilorLib.Unity3D.StandardClassesExtended;
using Assets.FenvilorLib.Unity3D.Timer;
using Assets.Scripts.Pages.Badges;
using Assets.Scripts.Pages.TraceLetters;
using Flurry;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Pages.SortBoxes;

namespace Assets.Scripts.Pages
{
    public class SortBoxesPage : PageBase
    {
		public Train Train;

        public Car Car;

        public GameObject AchivementsLayout;

        public GameObject Whistle;

        public UISprite AchivementsBackground;

        public NextButtonHint NextButtonHint;

        public GameObject HomeButton;
 
        public GameObject GameLayout;

        public PageBase TrainMenuPage;

        public PageBase AchievementsPage;

        public string Letter;
		private List<char> _allLetters;

        private bool _isFirstRan = true;

        private LettersSet _currentSet;

        private System.Random _random;

        private DispatcherTimer _firstTimeTimer;

        private LetterCaseEnum _letterCase;

        private DispatcherTimer _showCarTimer;

        /// <summary>
        /// Static so Wagon can convert drag deltas into layout units; it holds the game layout's X
        /// scale, captured in Start.
        /// </summary>
        public static float ScaleCoeff;

        private DispatcherTimer _showTrainMenuTimer;

        private DispatcherTimer _achivementTimer;

        private Storyboard _achievementAnimate;

		private char _currentLetter;
		/// <summary>
		/// Setting this property also updates the public Letter string.
		/// </summary>
		private char CurrentLetter
		{
			get{ return _currentLetter; }
			set
			{ 
				_currentLetter = value;
				Letter = value.ToString ();
            }
		}

		protected override void Awake () {
			base.Awake ();

            _allLetters = LettersSet.AllLetters();

			_random = new System.Random();
		}

		/// <summary>
		/// Resets the overlays, restores the saved letter and its set, and destroys timers and
		/// animations left from a previous visit before starting the game.
		/// </summary>
		public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);
			FlurryAgent.Instance.logEvent ("Sort boxes(activity 4): Started.");

            Application.MediaPlayer.StopBackgroundMusic();

			AchivementsLayout.gameObject.SetActive(false);
            NextButtonHint.gameObject.SetActive(false);

			CurrentLetter = Application.AppOptions.SortBoxes_LastLetter;

			// Looks up the set whose first letter is the saved one; if no set starts there, the
			// first set is used.
			_currentSet = LettersSet.GetSets().FirstOrDefault(s => s.FirstLetter == CurrentLetter)
			              ?? LettersSet.GetSets().First();
			FlurryAgent.Instance.logEvent ("activity_4_" + _currentSet.Name);

            if(_firstTimeTimer != null)
                Destroy(_firstTimeTimer);

            if (_showCarTimer != null)
                Destroy(_showCarTimer);

            if (_showTrainMenuTimer != null)
                Destroy(_showTrainMenuTimer);

            if (_achivementTimer != null)
                Destroy(_achivementTimer);

            if (_achievementAnimate != null)
                Destroy(_achievementAnimate);

            InitAndStartGame();
        }

		protected override void Start () {
			base.Start ();

            var btnNext = NextButtonHint.gameObject.AddComponent<UIButtonLockable>();
            btnNext.UseChildLock = false;
            btnNext.Click += (sender, args) => OnTapNextTask();

            ScaleCoeff = GameLayout.transform.localScale.x;
		}

        /// <summary>
        /// Leaving the page silences sounds, halts train animations and the current wagon's hint
        /// loop, and clears the car's boxes.
        /// </summary>
        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();
            Application.MediaPlayer.StopAllSounds();
			Train.StopAllAnimations ();

            if(Train.CurrentWagon != null)
                Train.CurrentWagon.StopHintLooper();

            Car.RemoveBoxes();
        }

        private void InitAndStartGame()
        {
            InitGame();

            StartGame();
        }

        void StartGame()
        {
            // On the first run of this page instance, the train intro is voiced after a 200 ms
            // delay and the task waits 2000 ms; later runs show the task at once.
            if (_isFirstRan)
            {
                _isFirstRan = false;
			    Application.MediaPlayer.DeferredSoundPlay("voices/activity4_phonicsTrain", 200, false);

                if (_firstTimeTimer != null)
                    Destroy(_firstTimeTimer);

                _firstTimeTimer = gameObject.AddComponent<DispatcherTimer>();
                _firstTimeTimer.Interval = TimeSpan.FromMilliseconds(2000);
                _firstTimeTimer.Tick += (sender, args) =>
                {
                    ShowCurrentTask();
                    Destroy(_firstTimeTimer);
                };
                _firstTimeTimer.Begin();
            }
            else
            {
                ShowCurrentTask();
            }
        }

        private void InitGame()
        {
            HideNextButton();
            
            HomeButton.SetActive(true);
            Car.MoveToStart();
			Train.InitTrain(Application.AppOptions.MenuSelectedTrain);

			// A wagon is added for every letter in the alphabet list.
			foreach (var letter in _allLetters) {
				Train.AddWagon(letter);
			}
        }

        private void ShowCurrentTask()
        {
			// The uppercase round starts once the current letter's wagon has been shown.
			Train.ShowWagon (CurrentLetter,() => ShowCarWithUpperCase());
        }

        private void ShowCarWithUpperCase()
        {
            _letterCase = LetterCaseEnum.Upper;

		    // Four letters are drawn so that three remain if 'x' is removed. For example, target
		    // 'd' with a draw of [x,k,b,q] becomes [k,b,q]; lacking 'd', it becomes [d,b,q] before
		    // the shuffle.
		    var randomLetters = GetRandomElements(_allLetters, 4);
            //there is no box with letter X for upper case
            if (CurrentLetter != 'x' && randomLetters.Contains('x')) 
                randomLetters.Remove('x');

            //delete all presend from 4 found letter, delete last presend letter
            randomLetters = randomLetters.GetRange(0, 3);

            //if random list don't have letter ignore, replace first presend box with needed lettable box
            if(!randomLetters.Contains(CurrentLetter))
                randomLetters[0] = CurrentLetter;

            randomLetters.Shuffle();

            // The car appears after the voice line: 7000 ms when the longer intro is included,
            // 4000 ms otherwise.
            _showCarTimer = gameObject.AddComponent<DispatcherTimer>();
            _showCarTimer.Tick += (sender, args) =>
            {
                ShowCar(randomLetters, true);
                Destroy(_showCarTimer);
            };

			string soundForLetter = Application.MediaPlayer.GetSoundForLetter (CurrentLetter);

            if (!Application.AppOptions.SortBoxes_IntroSounded)
            {
				Application.MediaPlayer.PlaySoundsLine(new[] { "voices/activity4_phonics1stTrain", "voices/letters/" + soundForLetter, "voices/activity4_phonicsLetter", "voices/phonics/" + CurrentLetter });

                _showCarTimer.Interval = TimeSpan.FromMilliseconds(7000);
            }
            else
            {
                Application.MediaPlayer.PlaySoundsLine(new[] { "voices/letters/" + soundForLetter, "voices/activity4_phonicsLetter", "voices/phonics/" + CurrentLetter });

                _showCarTimer.Interval = TimeSpan.FromMilliseconds(4000);
            }

            
            _showCarTimer.Begin();
        }

        private void ShowCarWithLowerCase()
        {
            _letterCase = LetterCaseEnum.Lower;

			// The lowercase round picks three letters the same way but shows the car at once, with
			// no voice line.
			var list = GetRandomElements(_allLetters, 4);
            //there is no box with letter X for upper case
            if (CurrentLetter != 'x' && list.Contains('x')) 
                list.Remove('x');

            //delete all presend from 4 found letter, delete last presend letter
            list = list.GetRange(0, 3);

            //if random list don't have letter ignore, replace first presend box with needed lettable box
            if(!list.Contains(CurrentLetter))
                list[0] = CurrentLetter;
            list.Shuffle();

            ShowCar(list, false);
        }

        private void ShowCar(List<char> letters, bool isUpperCase)
        {
            // Detaches the previous round's DoorOpened handler so it is not attached twice.
            if (Train.CurrentWagon != null)
                Train.CurrentWagon.DoorOpened -= OnWagonOpened;

            Car.RemoveBoxes();
            Car.ShowBoxes(
                letters[0],
                letters[1],
                letters[2],
                isUpperCase,
                () =>
                {
                    // In the uppercase round, boxes stay undraggable until the door opens
                    // (OnWagonOpened). In the lowercase round the door is already open, so
                    // dragging is enabled directly.
                    if (isUpperCase)
                    {
                        Train.CurrentWagon.StartHintLooper();
                        Train.CurrentWagon.IsCanOpen = true;

                        Train.CurrentWagon.DoorOpened += OnWagonOpened;
                        Train.CurrentWagon.FirstBoxLoaded += FirstBoxLoaded;
                        Train.CurrentWagon.Solved += Solved;
                    }
                    else
                    {
                        Box.IsDraggable = true;
                    }
                });

        }

        private void Solved(object sender, EventArgs e)
        {
            // Lifts the door above the wagon view and both boxes (View.depth + 1 and + 2) so the
            // closing door covers them; the label sits above the door.
            Train.CurrentWagon.DoorView.depth = Train.CurrentWagon.View.depth + 5;
            Train.CurrentWagon.DoorLabel.depth = Train.CurrentWagon.DoorView.depth + 1;

            // Order: the car leaves, then the door closes, then the next button appears.
            Car.GoAway(() => Train.CurrentWagon.ShowClosingAnimation(() => ShowNextButton()));
        }

        private void FirstBoxLoaded(object sender, EventArgs e)
        {
            // After the uppercase box, the car leaves and returns with lowercase boxes.
            Car.GoAway(ShowCarWithLowerCase);
        }

        private void ShowNextButton()
        {
            NextButtonHint.gameObject.SetActive(true);
            NextButtonHint.Begin(ScaleCoeff);
        }

        private void HideNextButton()
        {
            NextButtonHint.gameObject.SetActive(false);
            NextButtonHint.Stop();
        }

        private void OnTapNextTask()
        {
            HideNextButton();

            if (_showTrainMenuTimer != null)
                Destroy(_showTrainMenuTimer);

            // Two timers are prepared but started only on the branches below: the train menu after
            // 5500 ms and the badges page after 3000 ms.
            _showTrainMenuTimer = gameObject.AddComponent<DispatcherTimer>();

            _showTrainMenuTimer.Interval = TimeSpan.FromMilliseconds(5500);
            _showTrainMenuTimer.Tick += (s, args) =>
            {
                ApplicationBase.NavigationController.NavitageTo(TrainMenuPage);
                Destroy(_showTrainMenuTimer);
            };

            if (_achivementTimer != null)
                Destroy(_achivementTimer);

            _achivementTimer = gameObject.AddComponent<DispatcherTimer>();
            _achivementTimer.Interval = TimeSpan.FromMilliseconds(3000);
            _achivementTimer.Tick += (o, eventArgs) =>
            {

                _achivementTimer.Stop();
                AchivementsLayout.gameObject.SetActive(false);
                ApplicationBase.NavigationController.NavitageTo(AchievementsPage, new BadgesPageNavigationArgs(true));

            };

			// After 'z', the letter wraps to 'a' and is saved. The first time, train 5 is unlocked
			// and the overlay leads to the train menu; otherwise the page goes back.
			if (_currentLetter == 'z') {
				if (!Application.AppOptions.MenuEnabledTrain5) {
					Application.AppOptions.MenuEnabledTrain5 = true;
					Application.AppOptions.NeedShowNewTrain = 5;
					FlurryAgent.Instance.logEvent ("unlocked train " + 5);
					_currentLetter = 'a';
					Application.AppOptions.SortBoxes_LastLetter = _currentLetter;

					Application.MediaPlayer.PlaySound ("voices/won_engine");
					ShowAchivements ();
					_showTrainMenuTimer.Begin ();
				} else {
					_currentLetter = 'a';
					Application.AppOptions.SortBoxes_LastLetter = _currentLetter;

					ApplicationBase.NavigationController.GoBack (); 
				}
				return;
			}


			// Incrementing the char moves to the next letter, for example 'c' to 'd'.
			_currentLetter++;

			// Passing the set's last letter saves the new letter, which later visits use to find
			// the next set. Until train 5 is unlocked, each finished set shows the overlay and a
			// random voice, won_badge1 to won_badge3 (Next(3) yields 0 to 2), then opens the
			// badges page.
			if (_currentLetter > _currentSet.LastLetter)
			{
				Application.AppOptions.SortBoxes_LastLetter = _currentLetter;

				_currentSet = LettersSet.GetSets().FirstOrDefault(s => s.FirstLetter == _currentLetter) ?? LettersSet.GetSets().First();
				FlurryAgent.Instance.logEvent("activity_4_" + _currentSet.Name);

				if (!Application.AppOptions.MenuEnabledTrain5)
				{
					var i = _random.Next(3) + 1;
					ShowAchivements();
					Application.MediaPlayer.PlaySound("voices/won_badge" + i);
					_achivementTimer.Begin();
					return;
				}
			}

			// Within a set, or once train 5 is unlocked, play moves straight on to the next
			// letter's wagon.
			ShowCurrentTask();
        }

        /// <summary>
        /// Hides the home and next buttons, shows the overlay, fades its black background to alpha
        /// 0.73 over one second, then shows the whistle.
        /// </summary>
        private void ShowAchivements()
        {
            Debug.Log("Show achivements");
                
            HomeButton.SetActive(false);
            HideNextButton();

            AchivementsLayout.gameObject.SetActive(true);

            if (_achievementAnimate != null)
                Destroy(_achievementAnimate);

            _achievementAnimate = gameObject.AddComponent<Storyboard>();
            var animation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(1000),
                To = 0.73f
            };
            animation.Tick += alpha => AchivementsBackground.color = new Color(0, 0, 0, (float)alpha);

            _achievementAnimate.Children.Add(animation);
            _achievementAnimate.Completed += (sender, args) =>
            {
                Whistle.SetActive(true);

                Destroy(_achievementAnimate);
            };
            _achievementAnimate.Begin();
        }

        private void OnWagonOpened(object sender, EventArgs eventArgs)
        {
            // Letter 'a' gets a box hint only in the uppercase round.
            bool isNeedHintForA = _letterCase == LetterCaseEnum.Upper && CurrentLetter == 'a';

            Box.IsDraggable = true;
            Car.ShowBoxHint(CurrentLetter, isNeedHintForA);
        }

        /// <summary>
        /// Copies and shuffles the source, then takes the first count items; List.GetRange throws
        /// if count exceeds the source size.
        /// </summary>
        private List<char> GetRandomElements(IEnumerable<char> sourceList, int count)
        {
            var list = new List<char>(sourceList);
            list.Shuffle();

            return list.GetRange(0, count);
        }
    }
}
