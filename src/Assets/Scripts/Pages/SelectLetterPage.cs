/*
 * Runs a letter-finding round: three doors show neighbouring letters, and opening the door with
 * the asked-for letter swivels the platform to it, sends the train into the garage, attaches a
 * wagon and drives away before the next letter. Door events from Awake reach CheckDoor, and a
 * correct answer starts a callback chain through AnimatePlatform, AttachWagon, TrainGoOutGarage
 * and FinishTask, which calls ShowCurrentTask again. Finishing a set leads to a badge redirect,
 * and finishing 'z' before train 4 is unlocked leads to the train menu. Each delay uses a
 * DispatcherTimer component added to the game object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.FenvilorLib.Unity3D;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Pages;
using Assets.FenvilorLib.Unity3D.StandardClassesExtended;
using Assets.FenvilorLib.Unity3D.Timer;
using Assets.Scripts.Pages.Badges;
using Assets.Scripts.Pages.SelectLetter;
using Assets.Scripts.Pages.TraceLetters;
using UnityEngine;

namespace Assets.Scripts.Pages
{
    public class SelectLetterPage : PageBase
    {
        public UITexture GameLayout;

        public Lamp CorrectLamp;

        public Lamp IncorrectLamp;

        public Door LeftDoor;

        public Door CenterDoor;

        public Door RightDoor;

        public Train Train;

        public GameObject WhistleLayout;

        public GameObject Whistle;

        public UISprite AchivementsBackground;

        public PageBase TrainMenuPage;

        public PageBase BadgesPage;


        // left, center and right
        private List<Door> _allDoors;

        public Wagon SimpleWagon;

        public Wagon WagonWithBox;

        public Jackbox Box;

        public UISprite Platform;

        /// <summary>
        /// Ordered alphabet from LettersSet.AllLetters(); ShowCurrentTask takes three neighbouring
        /// entries from it around the target letter.
        /// </summary>
        private List<char> _allLetters;

        /// <summary>
        /// Letter the child must find; FinishTask advances it with ++ and compares it with the
        /// current set's LastLetter.
        /// </summary>
        private char _currentLetter;

        /// <summary>
        /// Set whose FirstLetter matches the resume letter, falling back to the first set when none
        /// matches.
        /// </summary>
        private LettersSet _currentSet;

        /// <summary>
        /// Cycles 1, 2, 3 to choose one of three spoken instruction clips; it starts at 0, so the
        /// first task uses clip 1.
        /// </summary>
        private int _instructionIndex;

        private System.Random _random;

        /// <summary>
        /// Platform frame the platform rests at; the doors correspond to frames 1, 3 and 5, and the
        /// even frames appear only while swivelling.
        /// </summary>
        private int _currentPlatformPosition;


        /// <summary>
        /// These timers are destroyed before being replaced, and OnNavigatedTo destroys all of them
        /// so ticks from an earlier visit do not act on a new round.
        /// </summary>
        private DispatcherTimer _platformAnimation;

        private DispatcherTimer _startTimer;

        private DispatcherTimer _freezeOnSecond;

        private Storyboard _whistleAnimation;

        /// <summary>
        /// Created by ShowAchivements on WhistleLayout rather than on this page's game object.
        /// </summary>
        private DispatcherTimer _redirectTimer;

        protected override void Awake()
        {
            base.Awake();

            _allDoors = new List<Door>
            {
                LeftDoor,
                CenterDoor,
                RightDoor
            };

            foreach (var door in _allDoors)
            {
                // Copying the loop variable gives each handler its own door to pass to CheckDoor.
                var doorLockal = door;
                door.DoorOpened += (sender, args) => { CheckDoor(doorLockal); };
            }


            // Frame 1 is the frame CheckDoor targets for the left door.
            _currentPlatformPosition = 1;
        }


        /// <summary>
        /// Unlocks train 4, sets NeedShowNewTrain to 4 so SelectTrainPage animates ButtonTrains[2],
        /// resets the saved letter to 'a' and redirects to the train menu after 6.5 seconds.
        /// </summary>
        private void ShowTrainMenu()
        {
            Application.AppOptions.MenuEnabledTrain4 = true;
            Application.AppOptions.NeedShowNewTrain = 4;
            Flurry.FlurryAgent.Instance.logEvent("unlocked train " + 4);
            _currentLetter = 'a';
            Application.AppOptions.SelectLetter_LastLetter = _currentLetter;
            Application.MediaPlayer.PlaySound("voices/won_engine");

            ShowAchivements(TrainMenuPage, 6500, null);
        }

        /// <summary>
        /// Rebuilds the scene from the saved letter; FinishTask writes that letter only when
        /// crossing into a new set, so a later visit resumes at a set's first letter.
        /// </summary>
        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);
            Flurry.FlurryAgent.Instance.logEvent("Select letter(activity 3): Started.");
            Application.MediaPlayer.StopBackgroundMusic();

            _random = new System.Random();
            _allLetters = LettersSet.AllLetters();

            _currentLetter = Application.AppOptions.SelectLetter_LastLetter;

            //load current set
            _currentSet = LettersSet.GetSets().FirstOrDefault(s => s.FirstLetter == _currentLetter) ??
                          LettersSet.GetSets().First();
            Flurry.FlurryAgent.Instance.logEvent(@"activity_3_" + _currentSet.Name);
            // Re-enables door input, which CheckDoor turns off after a correct answer.
            Door.ListenTouchManipulations = true;
            Train.Init();
            foreach (var door in _allDoors)
            {
                door.Init();
            }

            Box.StopAnimation();
            WagonWithBox.gameObject.SetActive(false);
            SimpleWagon.gameObject.SetActive(false);

            // Puts the platform back on frame 1 to match _currentPlatformPosition.
            Platform.spriteName = "swivel_" + 1;
            _currentPlatformPosition = 1;

            if (_platformAnimation != null)
            {
                Destroy(_platformAnimation);
            }

            if (_startTimer != null)
            {
                Destroy(_startTimer);
            }

            if (_freezeOnSecond != null)
            {
                Destroy(_freezeOnSecond);
            }

            if (_whistleAnimation != null)
            {
                Destroy(_whistleAnimation);
            }

            if (_redirectTimer != null)
            {
                Destroy(_redirectTimer);
            }

            Whistle.SetActive(false);

            WhistleLayout.SetActive(false);


            // Door input is on here, so ShowCurrentTask also schedules the spoken intro.
            ShowCurrentTask(_currentLetter);
            Train.SetSelectedTrain(Application.AppOptions.MenuSelectedTrain);
        }

        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();
            Application.MediaPlayer.StopAllSounds();
        }

        /// <summary>
        /// Sets the target letter, preloads its sound, clears both lamps and gives the doors three
        /// neighbouring letters, one of them the target, in random order. With door input on (page
        /// entry) it schedules the intro voices; when FinishTask calls it, input is still off and
        /// the instruction is instead spoken in the train's come-back callback.
        /// </summary>
        private void ShowCurrentTask(char currentLetter)
        {
            _currentLetter = currentLetter;
            Application.MediaPlayer.LoadSound("voices/letters/" + Application.MediaPlayer.GetSoundForLetter(currentLetter));
            CorrectLamp.IsOn = false;
            IncorrectLamp.IsOn = false;

            if (Door.ListenTouchManipulations)
            {
                _instructionIndex++;
                if (_instructionIndex > 3)
                    _instructionIndex = 1;

                Application.MediaPlayer.LoadSound(@"voices/Activity3_instruction" + _instructionIndex);
                // Half-second delay before the voice sequence; the timer destroys itself after its
                // first tick.
                _startTimer = gameObject.AddComponent<DispatcherTimer>();
                _startTimer.Interval = TimeSpan.FromMilliseconds(500);
                _startTimer.Tick += (sender, o) =>
                {
                    var letterSound = Application.MediaPlayer.GetSoundForLetter(currentLetter);
                    // The slide instruction is added only once, tracked by a flag stored in the
                    // app options.
                    if (!Application.AppOptions.SelectLetter_IntroSounded)
                    {
                        Application.AppOptions.SelectLetter_IntroSounded = true;
                        Application.MediaPlayer.PlaySoundsLine(new[] {@"voices/Activity3_intro", @"voices/Activity3_instruction" + _instructionIndex, @"voices/letters/" + letterSound, @"voices/Activity3_instruction_slide"});
                    }
                    else
                    {
                        Application.MediaPlayer.PlaySoundsLine(new[] { @"voices/Activity3_intro", @"voices/Activity3_instruction" + _instructionIndex, @"voices/letters/" + letterSound });
                    }
                    Destroy(_startTimer);
                };

                _startTimer.Begin();
            }
            // If the letter is not in the list, the doors keep their previous letters.
            if (!_allLetters.Contains(currentLetter))
            {
                Debug.Log(
                    "!Alarm! List _allLetters not contains letter "
                    + currentLetter);

                return;
            }

            int letterIndex =
                _allLetters.IndexOf(
                    currentLetter);

            // Window of up to five letters centred on the target, clipped at both ends of the
            // alphabet.
            int from = Math.Max(
                0,
                letterIndex - 2);

            int to =
                Math.Min(
                    _allLetters
                        .Count - 1,
                    letterIndex +
                    2);

            // Random.Next excludes its upper bound, so the start lies in [from, to - 2] and the
            // three letters always include the target. With the target at index 5 of 26: from 3,
            // to 7, start 3, 4 or 5, covering 3-5, 4-6 or 5-7; at index 0: from 0, to 2, start 0.
            var randomIndex = _random.Next(from, to - 1);
            var lettersForTask = _allLetters.GetRange(randomIndex, 3);
            // Shuffling varies which door holds the target.
            lettersForTask.Shuffle();


            LeftDoor.SetLetter(lettersForTask[0]);
            CenterDoor.SetLetter(lettersForTask[1]);
            RightDoor.SetLetter(lettersForTask[2]);

            foreach (var door in _allDoors)
            {
                door.SmallLetter.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Handler for DoorOpened on every door: a correct choice starts the platform animation, a
        /// wrong one shows the red lamp and later recloses that door.
        /// </summary>
        private void CheckDoor(Door door)
        {
            if (door.GetLetter() == _currentLetter)
            {
                Debug.Log("Correct door");
                // Door input stays off until the train returns in FinishTask's come-back callback.
                Door.ListenTouchManipulations = false;
                Application.MediaPlayer.StopAllSounds();
                Application.MediaPlayer.PlayCorrectSound();
                CorrectLamp.IsOn = true;

                int doorIndex = _allDoors.IndexOf(door);
                // Door index 0, 1, 2 gives frames 1, 3, 5; the right door (index 2) gives
                // (2+1)*2-1 = 5.
                int destinationPlatformPosition = (doorIndex + 1)*2 - 1;
                AnimatePlatform(_currentPlatformPosition, destinationPlatformPosition);
            }
            else
            {
                Debug.Log("Incorrect door");
                Application.MediaPlayer.StopAllSounds();
                var letterSound = Application.MediaPlayer.GetSoundForLetter(_currentLetter);
                // The spoken feedback names the opened letter, then the letter that was asked for.
                Application.MediaPlayer.PlaySoundsLine(new[] { @"voices/Activity3_failure_part1", @"voices/letters/" + door.GetLetter(), @"voices/Activity3_failure_part2", @"voices/letters/" + letterSound });
                IncorrectLamp.IsOn = true;
                // Keeps the wrong door open with the red lamp for two seconds, then turns the lamp
                // off and closes that door so the child can try again; the tick does nothing while
                // IsActiv is false.
                _freezeOnSecond = gameObject.AddComponent<DispatcherTimer>();
                _freezeOnSecond.Interval = TimeSpan.FromMilliseconds(2000);
                _freezeOnSecond.Tick += (sender, args) =>
                {
                    if (!IsActiv) return;


                    IncorrectLamp.IsOn = false;
                    door.CloseDoor();
                    Destroy((DispatcherTimer)sender);
                };
                _freezeOnSecond.Begin();
            }
        }

        /// <summary>
        /// Steps the platform sprite and the train state one frame every 200 ms from 'from' to 'to'
        /// in either direction, then stores the new position and sends the train into the garage
        /// with AttachWagon as the follow-up. The first tick shows the 'from' frame itself, so
        /// going from 1 to 5 shows frames 1 to 5 over five ticks.
        /// </summary>
        private void AnimatePlatform(int from, int to)
        {
            Debug.Log("from " + from + " to " + to);

            int step = to >= from ? 1 : -1;
            int currentState = from;



            // Only one platform animation runs at a time; an earlier one is destroyed first.
            if (_platformAnimation != null)
            {
                Destroy(_platformAnimation);
            }

            _platformAnimation = gameObject.AddComponent<DispatcherTimer>();
            _platformAnimation.Interval = TimeSpan.FromMilliseconds(200);
            _platformAnimation.IsLooped = true;
            _platformAnimation.Tick += (sender, args) =>
            {
                // Stops stepping if the page goes inactive mid-animation.
                if (!IsActiv)
                {
                    _platformAnimation.Stop();
                    return;
                }

                Platform.spriteName = "swivel_" + (currentState);
                Train.SetState(currentState);
                if (currentState == to)
                {
                    Debug.Log("Finish platform animation");
                    _platformAnimation.Stop();
                    _currentPlatformPosition = currentState;
                    Train.AnimateIntoGarage(AttachWagon);
                }

                currentState += step;
            };

            _platformAnimation.Begin();

            // Door frames are odd, so the distance is even and half of it counts door-to-door
            // moves: 1 to 5 gives 2 and the clip effects/Activity3_platform2step; when the
            // platform is already in place no sound plays.
            double stepCount = Math.Abs(from-to)*0.5;
            if (stepCount > 0)
            {
                string sound = "effects/Activity3_platform" + stepCount + "step";
                Application.MediaPlayer.PlaySound(sound, false);
            }
        }

        /// <summary>
        /// After a 1.5 second pause, chooses a wagon, poses it to match the train and passes
        /// TrainGoOutGarage's action to AttachOrDetachWagon as its completion.
        /// </summary>
        private void AttachWagon()
        {
            _freezeOnSecond = gameObject.AddComponent<DispatcherTimer>();
            _freezeOnSecond.Tick += (o, eventArgs) =>
            {
                // Next(5) < 1 holds only for 0, so the plain wagon appears about one time in five
                // and the box wagon otherwise.
                bool simpleWagon = _random.Next(5) < 1;
                SimpleWagon.gameObject.SetActive(simpleWagon);
                WagonWithBox.gameObject.SetActive(!simpleWagon);
                if (simpleWagon)
                {
                    SimpleWagon.SetState(Train.CurrentState);
                }
                else
                {
                    WagonWithBox.SetState(Train.CurrentState);
                    Box.gameObject.SetActive(true);
                    Box.SetState(Train.CurrentState);
                }

                Train.AttachOrDetachWagon(TrainGoOutGarage(simpleWagon));

                Destroy(_freezeOnSecond);
            };
            _freezeOnSecond.Interval = TimeSpan.FromMilliseconds(1500);
            _freezeOnSecond.Begin();


        }

        /// <summary>
        /// Builds the follow-up for the attached wagon: leave the garage, open all doors, then
        /// drive away at once (plain wagon) or after the box animation; both paths hide the wagons
        /// and call FinishTask.
        /// </summary>
        private Action TrainGoOutGarage(bool isSimpleWagon)
        {
            return () => Train.AnimateOutGarage(
                () =>
                {
                    OpenAllDoors();
                    if (isSimpleWagon)
                    {
                        Train.AnimateAway(() =>
                        {
                            SimpleWagon.gameObject.SetActive(false);
                            WagonWithBox.gameObject.SetActive(false);
                            FinishTask();
                        });
                    }
                    else
                    {
                        Box.ShowAnimation(() => Train.AnimateAway(
                            () =>
                            {
                                SimpleWagon.gameObject.SetActive(false);
                                WagonWithBox.gameObject.SetActive(false);
                                FinishTask();
                            }));
                    }
                });
        }



        private void FinishTask()
        {
            // The first finish of 'z' unlocks train 4 instead of continuing; once train 4 is
            // unlocked this branch is skipped.
            if (_currentLetter == 'z' && !Application.AppOptions.MenuEnabledTrain4)
            {
                ShowTrainMenu();
                return;

            }

            // Incrementing a char gives the next character, e.g. 'c' becomes 'd'.
            _currentLetter++;
            // Past the set's end: move to the next set's first letter, or 'a' when there is none,
            // and save it as the resume point.
            if (_currentLetter > _currentSet.LastLetter)
            {
                _currentLetter = _currentSet.NextSetFirstLetter ?? 'a';
                Application.AppOptions.SelectLetter_LastLetter = _currentLetter;

                //load current set
                _currentSet = LettersSet.GetSets().FirstOrDefault(s => s.FirstLetter == _currentLetter) ??
                              LettersSet.GetSets().First();
                Flurry.FlurryAgent.Instance.logEvent(@"activity_3_" + _currentSet.Name);

                // Until train 4 is unlocked, each finished set ends the visit with one of three
                // badge voices (1 to 3) and a redirect to the badges page after 4 seconds.
                if (!Application.AppOptions.MenuEnabledTrain4)
                {
                    int i = _random.Next(3) + 1;
                    Application.MediaPlayer.PlaySound("voices/won_badge" + i);
                    ShowAchivements(BadgesPage, 4000, new BadgesPageNavigationArgs(true));
                    return;
                }
            }
            // Detaches the wagon and brings the train back; door input is turned on and the new
            // letter's instruction spoken only in the come-back callback, so input stays off while
            // the train moves.
            Train.AttachOrDetachWagon(() => Train.AnimateComeBack(() =>
            {
                Door.ListenTouchManipulations = true;
                _instructionIndex++;
                if (_instructionIndex > 3)
                    _instructionIndex = 1;

                var letterSound = Application.MediaPlayer.GetSoundForLetter(_currentLetter);
                Application.MediaPlayer.PlaySoundsLine(new[] {@"voices/Activity3_instruction" + _instructionIndex, @"voices/letters/" + letterSound});
            }));






            // Runs at once, before the come-back callback; with input still off, it changes the
            // letters without scheduling the intro.
            ShowCurrentTask(_currentLetter);

            // Closes all doors, including the correct one still open.
            foreach (var door in _allDoors)
            {
                door.CloseDoor();
            }
        }


        /// <summary>
        /// Opens the doors still closed after a correct choice; the action turns the correct lamp
        /// off and hides every door's small letter.
        /// </summary>
        private void OpenAllDoors()
        {
            Action action = () =>
            {

                CorrectLamp.IsOn = false;
                foreach (var door in _allDoors)
                {
                    door.SmallLetter.gameObject.SetActive(false);
                }
            };

            foreach (var door in _allDoors)
            {
                // The door the child opened is already open and is skipped.
                if (door.IsClosed())
                {
                    door.OpenDoor(action);
                    //action still be executed when the first door finish animation but not animation of last door 
                    action = (() => { });
                }
            }
        }

        /// <summary>
        /// Shows the whistle overlay, navigates to navigateTo with redirectParams after duration
        /// milliseconds, and fades the background in.
        /// </summary>
        private void ShowAchivements(PageBase navigateTo, int duration, object redirectParams)
        {
            Debug.Log("Show achivements");
            WhistleLayout.gameObject.SetActive(true);

            if (_redirectTimer != null)
            {
                Destroy(_redirectTimer);
            }

            _redirectTimer = WhistleLayout.AddComponent<DispatcherTimer>();
            _redirectTimer.Interval = TimeSpan.FromMilliseconds(duration);
            _redirectTimer.Tick += (sender, args) => Assets.FenvilorLib.Unity3D.Application.ApplicationBase.NavigationController.NavitageTo(navigateTo, redirectParams);
            
            _redirectTimer.Begin();

            if (_whistleAnimation != null)
            {
                Destroy(_whistleAnimation);
            }

            _whistleAnimation = WhistleLayout.AddComponent<Storyboard>();
            _whistleAnimation.Children.Clear();

            // Fades the overlay's black background to alpha 187 of 255 (about 0.73) over one
            // second; the tick converts it to Unity's 0-1 colour range.
            DoubleAnimation alphaAnimation = new DoubleAnimation { To = 187, Duration = TimeSpan.FromMilliseconds(1000) };
            alphaAnimation.Tick += (v) =>
            {
                var alphaValue = (float) v;
                AchivementsBackground.color = new Color(0, 0, 0, alphaValue/255.0f);
            };
            _whistleAnimation.Children.Add(alphaAnimation);
            
            // The whistle itself appears only after the fade ends.
            _whistleAnimation.Completed += (sender, args) =>
            {
                Whistle.SetActive(true);
                Destroy(_whistleAnimation);
            };
            _whistleAnimation.Begin();
        }
    }
}
