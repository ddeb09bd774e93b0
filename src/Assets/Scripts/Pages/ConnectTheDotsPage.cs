/*
 * Runs a connect-the-dots activity. The child drags a line from dot to dot, and each dot reached
 * raises a red-channel progress value on the rails material. After the last dot, a train drives
 * along the task's positions, stopping at marked stations to announce letters and light their
 * boards. Navigating to the page tears down leftover timers, computes ScaleCoeff from the screen,
 * and builds the task for the persisted task index, placing everything by scaled task coordinates
 * measured from the background corner at (-width/2, -height/2). _animationRun gates touch input
 * during the hint, the ride and the achievement screen, while timers and storyboards added as
 * components chain the steps through their Tick and Completed callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.FenvilorLib.Unity3D;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.Input;
using Assets.FenvilorLib.Unity3D.Layout;
using Assets.FenvilorLib.Unity3D.Pages;
using Assets.FenvilorLib.Unity3D.ResourcesHelpers;
using Assets.FenvilorLib.Unity3D.StandardClassesExtended;
using Assets.FenvilorLib.Unity3D.Timer;
using Assets.Scripts.Pages.Badges;
using Assets.Scripts.Pages.ConnectTheDots;
using Flurry;
using UnityEngine;
using Application = Assets.Scripts.Application;
using Color = UnityEngine.Color;
using Debug = UnityEngine.Debug;
using Random = System.Random;

namespace Assets.Scripts.Pages
{
	public class ConnectTheDotsPage : PageBase
	{
		/// <summary>
		/// One entry per task in Rail; when Rail or RailMask is not assigned in the inspector,
		/// SetupRails loads it from the matching path instead.
		/// </summary>
		[Serializable]
		public class Rails
		{
			public Texture2D Rail;
			public Texture2D RailMask;

			public string RailPath;
			public string RailMaskPath;
		}

		/// <summary>
		/// Train speed in units per second before scaling; OnNavigatedTo multiplies it by
		/// ScaleCoeff, so at ScaleCoeff 0.5 the train covers 125 units a second.
		/// </summary>
		private const double DistancePerSecondDefault = 250;
		/// <summary>
		/// Radius within which a dragged finger counts as reaching the next dot, scaled by
		/// ScaleCoeff on each navigation: 40 units at scale 1, 20 at scale 0.5.
		/// </summary>
		private const double EpsilondMathingDefault = 40;
		public UITexture BackgroundImage;
		public UISprite BackgroundColor;
		public GameObject HomeButton;
		public GameObject NextButton;
		public WhistleAchievementLayout AchievementLayout;
		public GameObject LayoutDots;
		public GameObject LayoutBoards;

		public UISprite Train;
		public UITexture Hand;
		public Line Line;

		public PointerManipulationReporter TouchLayout;
		
		public UIAtlas DotsAtlas;
		/// <summary>
		/// Indexed by task index, parallel to TasksAtlasesPath; an atlas without a texture gets it
		/// loaded from the path in ShowTask.
		/// </summary>
		public List<UIAtlas> TasksAtlases;
		public List<string> TasksAtlasesPath;
		/// <summary>
		/// Indexed by train number minus one, so train 1 uses entry 0; parallel to
		/// TrainsAtlasesPath.
		/// </summary>
		public List<UIAtlas> TrainsAtlases;
		public List<string> TrainsAtlasesPath;
		/// <summary>
		/// Indexed by task index; a null entry makes ShowTask load the background from the same
		/// index of BackgroundsPath.
		/// </summary>
		public List<Texture2D> Backgrounds;
		public List<string> BackgroundsPath;
		public List<Rails> Rail;
		
		private readonly List<UISprite> _strations = new List<UISprite>();
		private readonly List<UISprite> _boards = new List<UISprite>();
		private readonly List<UISprite> _dots = new List<UISprite>();
		/// <summary>
		/// Keyed by the task name's letters and rebuilt in ShowTask; looked up at train stops and
		/// on taps after the ride.
		/// </summary>
		private readonly Dictionary<char, BoardBehaviour> _letterBoardMap = new Dictionary<char, BoardBehaviour>();
		private readonly Dictionary<char, UISprite> _letterStationMap = new Dictionary<char, UISprite>();
		
		public PageBase AchievementsPage;
		public PageBase TrainsMenu;
		public NextButtonHint NextButtonHint;
		public float ScaleCoeff;
		public float GraphicsCoefficient;
		/// <summary>
		/// Reference size used only to size BackgroundImage in Start; the layout itself scales
		/// Task.DefaultSize instead.
		/// </summary>
		public Vector2 DisplaySizeDefault = new Vector2(2048,1536);

		private Vector2 _backgroundImageSize;

		private bool _animationRun;
		/// <summary>
		/// Its red channel is the rails progress sent to the material: 9/255 after SetupRails, plus
		/// 10/255 for each dot reached.
		/// </summary>
		private Color _colorValue = new Color(0,0,0,0);
		private float ColorStep = 10;
		/// <summary>
		/// Letter of the next board to light at a stop; set to the task's FirstLetter when the ride
		/// starts and incremented at each stop.
		/// </summary>
		private char _currentBoard;
		private int _currentTaskIndex;
		/// <summary>
		/// Index of the dot the line currently starts from; reset to 0 for each task, and the
		/// train-phase guards refuse to act while it is 0.
		/// </summary>
		private int _indexCurrentDot;
		private int _selectedTrain;
		private double _distancePerSecond= DistancePerSecondDefault;
		private double _epsilondMathing = 10;
		private Storyboard _trainAnimation;
		private DispatcherTimer _trainOnStation;
		private DispatcherTimer _hintTimer;
		/// <summary>
		/// Pointer id that owns the line; null while no finger is drawing, and only that pointer's
		/// Move and Up events take effect.
		/// </summary>
		private int? _idOfActivTouch = null;
		private Random _random;
		private DispatcherTimer _introTimer;
		private DispatcherTimer _hornTimer;
		public UITexture RailsTexture;
		public Material RailsMaterial;
		private ConnectTheDotsNavigationArgs _navigationArgs;

		/// <summary>
		/// Wires the Next button and sizes BackgroundImage to DisplaySizeDefault times the fill
		/// coefficient from Stretch; a coefficient of 0.5 gives 1024 by 768.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			
			NextButton.gameObject.AddComponent<UIButtonSimple>().Click += (sender, args) => OnTapNextTask();
					
			float coefFill = Stretch.FindScaleCoefficientUniformToFill(Stretch.ScreenSize, DisplaySizeDefault);
			int width = (int)(DisplaySizeDefault.x * coefFill);
			int height = (int)(DisplaySizeDefault.y * coefFill);
			BackgroundImage.width = width;
			BackgroundImage.height = height;
		}

		public override void OnNavigatedTo(object arg)
		{
			// Removes timers and storyboards left from an earlier visit before fresh ones are
			// made; only _hintTimer is also nulled, so RestartHintTimer builds a new one.
			base.OnNavigatedTo(arg);
			GraphicsCoefficient = GraphicCoefficient.GetCoefficient();
			if(_hintTimer != null)
			Destroy(_hintTimer);
			_hintTimer = null;
			if(_trainOnStation != null)
			Destroy(_trainOnStation);
			if(_trainAnimation != null)
			Destroy(_trainAnimation);
			if(_introTimer != null)
			Destroy(_introTimer);
			if(_hornTimer != null)
			Destroy(_hornTimer);
			
			Application.MediaPlayer.StopBackgroundMusic();
			_trainOnStation = gameObject.AddComponent<DispatcherTimer>();
			// OnNavigatedFrom removes this handler again.
			TouchLayout.Manipulated += TouchFrameReported;
			// Must run before the three scaled values below, which all read ScaleCoeff; at 0.75
			// they become a 30-unit match radius, a 22-unit line and 187.5 units per second.
			CalculateScaleCoefficient();
			_epsilondMathing = EpsilondMathingDefault * ScaleCoeff;
			Line.Thickness = (int)(30.0f * ScaleCoeff);
			_distancePerSecond = DistancePerSecondDefault * ScaleCoeff;

			_navigationArgs = arg as ConnectTheDotsNavigationArgs;

			// read options 
			_currentTaskIndex = Application.AppOptions.ConnectDots_TaskIndex;
			_selectedTrain = Application.AppOptions.MenuSelectedTrain;

			HideNextButton();

			// Relies on _currentTaskIndex and _selectedTrain having just been read from the
			// options.
			ShowCurrentTask();
		}

		/// <summary>
		/// Loads the current task's rail texture and mask, sizes and places RailsTexture from the
		/// task's RailsPosition with a top-left pivot, and resets the material's red progress to
		/// ColorStep * 0.9 / 255 = 9/255; after three dots ShowRail has raised it to 39/255.
		/// </summary>
		private void SetupRails()
		{
			_colorValue = new Color(ColorStep * 0.9f / 255, 0, 0);
			RailsMaterial.SetColor("_Color", _colorValue);

			var rail = Rail[_currentTaskIndex].Rail;
			if (rail == null)
			{
				rail = ResourcesWrapper.Load(Rail[_currentTaskIndex].RailPath, TextureFormat.ARGB32, FilterMode.Bilinear) as Texture2D;
			}
			RailsTexture.mainTexture = rail;
			// Size follows the texture's pixels times ScaleCoeff over GraphicsCoefficient; a
			// 1000-pixel rail at scale 0.5 and coefficient 2 is 250 units wide.
			RailsTexture.width = (int)(rail.width*ScaleCoeff/ GraphicsCoefficient);
			RailsTexture.height = (int)(rail.height*ScaleCoeff/ GraphicsCoefficient);
			RailsTexture.pivot = UIWidget.Pivot.TopLeft;
			var railsPositionDefault = Task.Tasks().ToList()[_currentTaskIndex].RailsPosition;
			var railSize = new Vector2(rail.width,rail.height) * ScaleCoeff;
			float currentXPosition = -_backgroundImageSize.x * 0.5f + railsPositionDefault.x * ScaleCoeff;
			float currentYPosition = -_backgroundImageSize.y * 0.5f + railsPositionDefault.y * ScaleCoeff;
			RailsTexture.transform.localPosition = new Vector3(currentXPosition, currentYPosition);
			RailsMaterial.SetTexture("_MainTex", rail);

			var railMask = Rail[_currentTaskIndex].RailMask;
			if (railMask == null)
			{
				railMask = ResourcesWrapper.Load(Rail[_currentTaskIndex].RailMaskPath, TextureFormat.ARGB32, FilterMode.Bilinear) as Texture2D;
			}
			RailsMaterial.SetTexture("_AlphaTex", railMask);
		}

		public override void OnNavigatedToCompleted()
		{
			base.OnNavigatedToCompleted();
			FlurryAgent.Instance.logEvent("Connect the dots(activity 1): Started.");
			PlayIntro();
		}

		/// <summary>
		/// The full intro plays only while the options flag is set, and the flag is cleared first
		/// so it happens once. Three seconds later the hint is shown only if the task starts with
		/// 'a' and no dot has been reached, and the timer is destroyed on that tick. Otherwise only
		/// the intro voice plays, after one second, and only when the navigation arguments ask for
		/// it.
		/// </summary>
		private void PlayIntro()
		{
			if (Application.AppOptions.ConnectDots_IntroNeedPlay)
			{
				Application.AppOptions.ConnectDots_IntroNeedPlay = false;
				Application.MediaPlayer.PlaySoundsLine(TimeSpan.FromSeconds(1), "voices/activity1_intro","voices/activity1_instruction");
				_introTimer = gameObject.AddComponent<DispatcherTimer>();
				_introTimer.Interval = TimeSpan.FromMilliseconds(3000);
				_introTimer.Tick += (sender, args) =>
				{
					var currentTask = Task.Tasks().ToList()[_currentTaskIndex];
					if(currentTask.FirstLetter=='a' && _indexCurrentDot==0)
						ShowHint();
					Destroy(_introTimer);
				};
				_introTimer.Begin();
			}
			else if (_navigationArgs != null && _navigationArgs.NeedPlayIntro)
			{
		        Application.MediaPlayer.DeferredSoundPlay("voices/activity1_intro", 1000);
		    }
		}

		/// <summary>
		/// Restores system sleep, detaches touch, silences sounds and leaves the line collapsed to
		/// a point but active.
		/// </summary>
		public override void OnNavigatedFrom()
		{
			base.OnNavigatedFrom();
			StartScreenWakeLock();
			TouchLayout.Manipulated -= TouchFrameReported;
			Application.MediaPlayer.StopAllSounds();
			Line.End = Line.Begin;
			Line.gameObject.SetActive(true);
		}

		/// <summary>
		/// Hands screen sleep back to the system setting; used when the ride ends, when the page is
		/// left and when the app pauses.
		/// </summary>
		private void StartScreenWakeLock()
		{
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}

		/// <summary>
		/// Keeps the screen awake; called as each train leg starts.
		/// </summary>
		private void StopScreenWakeLock()
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}

		/// <summary>
		/// Unity calls this on pause and resume; only pausing acts.
		/// </summary>
		private void OnApplicationPause (bool paused) 
		{
			if(paused) StartScreenWakeLock();
		}

		/// <summary>
		/// Ignored entirely while the hint or the train is animating. Afterwards _dots is empty, so
		/// the early returns, here and for each pointer once the last dot starts the train, also
		/// keep the _dots[_indexCurrentDot] lookup below from running.
		/// </summary>
		private void TouchFrameReported(object sender, List<Pointer> pointers)
		{
			if(_animationRun)return;
			RestartHintTimer();
			foreach (var pointer in pointers)
			{
				if(_animationRun)return;
				var pointerAction = pointer.Action;
				// Shifts the pointer to screen-centred coordinates minus the background's offset
				// so it can be compared with dot positions; with no offset, a touch at (600, 400)
				// on a 1024 by 768 screen becomes (88, 16).
				var touchPosition = new Vector3(pointer.Position.x - Screen.width * 0.5f, pointer.Position.y - Screen.height * 0.5f) - BackgroundImage.transform.localPosition;

				// Only a free line can be claimed, by a Down or Move; touching the Home button
				// returns from the whole frame, so any later pointers in it are skipped too.
				if (_idOfActivTouch == null &&
					(pointerAction == PointerActionEnum.Down || pointerAction == PointerActionEnum.Move))
				{
					if (HomeButton.collider.bounds.Contains(UICamera.currentCamera.ScreenToWorldPoint(pointer.Position)))
					{
						return;
					}
					if(_dots.Count > _indexCurrentDot)
						_idOfActivTouch = pointer.Id;
				}

				var currentDotPosition = _dots[_indexCurrentDot].transform.localPosition;
				// Lifting the owning finger frees the line and snaps it back onto the current dot.
				if (_idOfActivTouch != null && pointerAction == PointerActionEnum.Up)
				{
					if (_idOfActivTouch == pointer.Id && _idOfActivTouch != null)
					{
						_idOfActivTouch = null;
						DrawLine(currentDotPosition, currentDotPosition);
					}
				}

				if (_idOfActivTouch != null && pointerAction == PointerActionEnum.Move)
				{
					if (_idOfActivTouch == pointer.Id && _idOfActivTouch != null)
					{
						if(_dots.Count <= _indexCurrentDot)
						return;

						DrawLine(currentDotPosition, touchPosition);

						// The index advances before HighlightNextDot, which starts the train when
						// the dot just reached is the last.
						if (_dots.Count > _indexCurrentDot+1 && (IsDotNearly(touchPosition, _dots[_indexCurrentDot+1])))
						{
							ShowRail(_indexCurrentDot);
							_indexCurrentDot++;
							HighlightNextDot();
						}
					}
				}
			}
		}
			
		/// <summary>
		/// Reactivates the line when the hint's completion or the train phase has hidden it.
		/// </summary>
		private void DrawLine(Vector3 startPosition, Vector3 endPosition)
		{
			if (!Line.gameObject.activeSelf)
			{
				Line.gameObject.SetActive(true);
			}
			Line.Begin = startPosition;
			Line.End = endPosition;
		}

		/// <summary>
		/// The comparison is strict, so a touch exactly _epsilondMathing away does not count.
		/// </summary>
		private bool IsDotNearly(Vector3 touchPosition, UISprite targetObject)
		{
			var distance = Vector3.Distance(targetObject.transform.localPosition, touchPosition);
			return distance < _epsilondMathing;
		}

		/// <summary>
		/// Each reached dot raises the red progress by ColorStep/255, giving 19/255, 29/255 and so
		/// on after the first dots, and plays a click.
		/// </summary>
		private void ShowRail(int railIndex)
		{
			_colorValue = new Color(_colorValue.r + ColorStep/255, 0, 0);
			RailsMaterial.SetColor("_Color", _colorValue);
			RailsTexture.CreatePanel();

			Application.MediaPlayer.PlaySound("effects/click");
		}

		/// <summary>
		/// Animates the line from the current dot to the next over 1.8 s with the hand following
		/// its tip; _animationRun blocks touch input until the storyboard completes and destroys
		/// itself. Nothing happens when the current dot is the last.
		/// </summary>
		private void ShowHint()
		{
			if (_indexCurrentDot + 1 >= _dots.Count)
				return;

			var first = _dots[_indexCurrentDot];
			var second = _dots[_indexCurrentDot + 1];

			var currentDotPosition = first.transform.localPosition;
			var nextDotPosition = second.transform.localPosition;

			Hand.gameObject.SetActive(true);
			_animationRun = true;

			// Mirrors the hand when either dot lies right of centre; the tick offsets it by the
			// scale's x, so at ScaleCoeff 1 the hand sits 20 units left of the tip, or 20 right
			// when mirrored.
			if (currentDotPosition.x > 0 || nextDotPosition.x > 0)
			{
				Hand.transform.localScale = new Vector3(-1, 1)*ScaleCoeff;
			}
			else
			{
				Hand.transform.localScale = new Vector3(1, 1)*ScaleCoeff;
			}

			var storyboard = gameObject.AddComponent<Storyboard>();

			var vector3Animation = new Vector3Animation{From = currentDotPosition, To = nextDotPosition,
    	        Duration = TimeSpan.FromMilliseconds(1800)};
			vector3Animation.Tick += v=>
			{
				var pos = (Vector3)v;
				DrawLine(currentDotPosition, pos);
				Hand.transform.localPosition = pos - Hand.transform.localScale.x*new Vector3(20,0);
			};

			storyboard.Completed += (sender, args) =>
			{
				Hand.gameObject.SetActive(false);
				_animationRun = false;
				// Collapses and hides the line; the next DrawLine reactivates it.
				Line.End = Line.Begin;
				Line.gameObject.SetActive(false);
				Destroy(storyboard);
			} ;

			storyboard.Children.Add(vector3Animation);
			storyboard.Begin();
		}

		/// <summary>
		/// Resets the page for _currentTaskIndex: re-enables touch and Home, restarts the hint
		/// timer, rewinds to dot 0, stops any train leg and station wait, rebuilds the sprites,
		/// highlights dot 1 and parks the train at its first position.
		/// </summary>
		private void ShowCurrentTask()
		{
			AchievementLayout.Init();
			FlurryAgent.Instance.logEvent("activity_1_"+_currentTaskIndex);
			TouchLayout.gameObject.SetActive(true);
			HomeButton.SetActive(true);
			RestartHintTimer();

			_indexCurrentDot = 0;

			if (_trainAnimation != null)
			{
				_trainAnimation.Stop();
				Destroy(_trainAnimation);
			}

			if(_trainOnStation!=null)
			_trainOnStation.Stop();
			
			_animationRun = false;
			
			ShowTask(_currentTaskIndex);
			// With the index at 0 this highlights dot 1, or starts the train at once when the task
			// has a single dot.
			HighlightNextDot();
			
			ShowTrainOnStartPosition();
		}

		private void ShowTrainOnStartPosition()
		{
			ShowTrainOnPosition(0);
		}

		/// <summary>
		/// The sprite name joins the train number and the position's angle cast to int, so train 2
		/// at angle 90 uses "train-2-90", which must exist in that train's atlas; the atlas texture
		/// is loaded on first use.
		/// </summary>
		private void ShowTrainOnPosition(int positionIndex)
		{
			Train.transform.localScale = Vector3.one * ScaleCoeff;
			var position = Task.Tasks().ToList()[_currentTaskIndex].TrainPositions[positionIndex];
	        string spriteName = String.Format("train-{0}-{1}", _selectedTrain, (int)position.Angle);
	        if (TrainsAtlases[_selectedTrain - 1].spriteMaterial.mainTexture == null)
	        {
	            TrainsAtlases[_selectedTrain - 1].spriteMaterial.mainTexture = ResourcesWrapper.Load(TrainsAtlasesPath[_selectedTrain - 1], TextureFormat.ARGB32, FilterMode.Bilinear) as Texture;

	        }
			var atlas = TrainsAtlases[_selectedTrain - 1];
			Train.atlas = atlas;
	        Train.spriteName = spriteName;
	        var spriteData = atlas.GetSprite(spriteName);
			Train.width = (int) (spriteData.width/GraphicsCoefficient);
	        Train.height = (int) (spriteData.height/GraphicsCoefficient);

	        // Passes the height already divided by GraphicsCoefficient, the same value
	        // ShowTrainPartAnimation later takes from Train.height.
	        Train.transform.localPosition = ConvertToLocalPosition(position, (int)(spriteData.height/GraphicsCoefficient));
		}

		/// <summary>
		/// Raises the scaled task position by half the sprite height minus 20, both scaled; with
		/// _backgroundImageSize (1024, 768), ScaleCoeff 0.5, position (400, 300) and height 100, x
		/// = -512 + 200 = -312 and y = -384 + 150 + 25 - 10 = -219.
		/// </summary>
		private Vector3 ConvertToLocalPosition(DotsTrainPosition trainPosition, int sourceHeight)
		{
			float currentXPosition = -_backgroundImageSize.x * 0.5f + trainPosition.Position.x * ScaleCoeff;
			float currentYPosition = -_backgroundImageSize.y * 0.5f + trainPosition.Position.y * ScaleCoeff + sourceHeight * 0.5f*ScaleCoeff - 20*ScaleCoeff;
			var localPosition = new Vector3(currentXPosition, currentYPosition);
			return localPosition;
		}

		/// <summary>
		/// Hides the dot just passed, resets the current dot's sprite and highlights the following
		/// one; without a following dot the drawing is complete and the train phase begins.
		/// </summary>
		private void HighlightNextDot()
		{
			if (_indexCurrentDot - 1 >= 0)
			{
				_dots[_indexCurrentDot - 1].gameObject.SetActive(false);
			}
			_dots[_indexCurrentDot].spriteName = "dot_normal";
			if (_dots.Count > _indexCurrentDot+1)
			{
				_dots[_indexCurrentDot+1].spriteName = "dot_highlighted";
			}
			else
			{
				StartTrainAnimation();
			}
		}

		// Second phase - train going from station to station
		private void StartTrainAnimation()
		{
			StopHintTimer();
			_animationRun = true;
			foreach (var dot in _dots)
			{
				NGUITools.Destroy(dot);
			}
			_dots.Clear();
			Line.gameObject.SetActive(false);
			TouchLayout.gameObject.SetActive(false);
			_currentBoard = Task.Tasks().ToList()[_currentTaskIndex].FirstLetter;
			SoundHorn(()=>
			{
			   	ShowTrainPartAnimation(0);
                StartTrainSound();
			});
		}

		/// <summary>
		/// Moves the train over one leg, from TrainPositions[part] to part + 1, and chains the next
		/// leg from the storyboard's Completed handler. With four positions, legs 0 to 2 move the
		/// train and the call with part 3 ends the ride. No leg starts while _indexCurrentDot is 0,
		/// as right after ShowCurrentTask resets it.
		/// </summary>
		private void ShowTrainPartAnimation(int part)
		{   
			if (_indexCurrentDot <= 0)
			{
				return;
			}
            var currentTask = Task.Tasks().ToList()[_currentTaskIndex];
			// check finish
            if (currentTask.TrainPositions.Count == part+1)
			{
                Application.MediaPlayer.StopAllSounds();
                _animationRun = false;
				Debug.Log("Train animation finished");

                // The Next button and restored screen sleep wait for the final horn, while boards
                // and stations become tappable at once.
                SoundHorn(() =>
				{
				   	ShowNextButton();
                    StartScreenWakeLock();
				});
			    TouchLayout.gameObject.SetActive(false);
				StationsAndBoardsTapable();
				return;
			}

            // This start point only feeds the distance; the animation itself starts from wherever
            // the train sprite actually is.
            var position = ConvertToLocalPosition(currentTask.TrainPositions[part], Train.height);
	        var nextPosition = ConvertToLocalPosition(currentTask.TrainPositions[part+1], Train.height);
            double distance = Vector3.Distance(position, nextPosition);
            // Leg time is distance over scaled speed: 500 units at 250 units per second gives 2000
            // ms.
            TimeSpan trainMoveTime = TimeSpan.FromMilliseconds(1000 * distance / _distancePerSecond);

		    StopScreenWakeLock();

	        var vector3Animation = new Vector3Animation
	            	{
					Duration = trainMoveTime,
					From = Train.transform.localPosition,
					To = nextPosition
				};

				vector3Animation.Tick += v => Train.transform.localPosition = ((Vector3)v);
					
	        if (_trainAnimation != null)
			{
				Destroy(_trainAnimation);
			}
	        _trainAnimation = gameObject.AddComponent<Storyboard>();
			_trainAnimation.Children.Add(vector3Animation);

		    // On arrival the sprite is swapped to the new position's angle and snapped onto it; a
		    // stop position hands over to OnStation, and any other position continues to the next
		    // leg.
		    _trainAnimation.Completed += (sender, args) =>
            {
				if (!IsActiv)
					return;

                ShowTrainOnPosition(part + 1);
			    var stationActiv = currentTask.TrainPositions[part + 1].IsNeedStop;
				if (stationActiv)
				{
			       OnStation(part);
			    }
			    else
			    {
			        ShowTrainPartAnimation(part + 1);
			    }
            };
			_trainAnimation.Begin();
		}

		/// <summary>
		/// Plays the announcement, one of four station voices (Next(4) gives 0 to 3, hence 1 to 4)
		/// and the sound for _currentBoard, lights that board and moves the letter on, so stops
		/// light consecutive letters from FirstLetter, such as 'a', 'b', 'c'. The next leg starts
		/// after a five-second wait.
		/// </summary>
		private void OnStation(int part)
		{
			_random = new Random();
            var soundIndex = _random.Next(4) + 1;
			Application.MediaPlayer.StopAllSounds();
            var firstLetter = Application.MediaPlayer.GetSoundForLetter(_currentBoard);
		    Application.MediaPlayer.PlaySoundsLine("effects/Activity1_stationAnnouncement",
				"voices/activity1_station" + soundIndex, 
                "voices/letters/" + firstLetter);

			// The indexer throws KeyNotFoundException when no board has this letter, so the task's
			// stops must match its consecutive board letters.
			var boardBehaviour = _letterBoardMap[_currentBoard];
			boardBehaviour.IsHighlighted = true;
			_currentBoard++;

			if (_trainOnStation != null)
			{
				Destroy(_trainOnStation);
			}

			_trainOnStation = gameObject.AddComponent<DispatcherTimer>();
			_trainOnStation.Interval = TimeSpan.FromMilliseconds(5000);
			_trainOnStation.Tick += (o, eventArgs) =>
			{
			    _trainOnStation.Stop();
			    if (!IsActiv)
			        return;
				ShowTrainPartAnimation(part + 1);
                StartTrainSound();
			};
			_trainOnStation.Begin();
		}
			
		/// <summary>
		/// Turns each board and station into a button that calls OnTapStationOrBoard with its
		/// letter, adding colliders sized to the sprites; boards are un-highlighted first.
		/// </summary>
		private void StationsAndBoardsTapable()
		{
	        foreach (var currentBoard in _letterBoardMap)
	        {
	            // The letter is copied to a local so each click handler keeps its own letter.
	            char currenLetter = currentBoard.Key;
	            var boardBehaviour = currentBoard.Value;
	            boardBehaviour.IsHighlighted = false;
	            boardBehaviour.gameObject.AddComponent<BoxCollider>();
	            var button = boardBehaviour.gameObject.AddComponent<UIButtonSimple>();
	            var sprite = boardBehaviour.gameObject.GetComponent<UISprite>();
                sprite.autoResizeBoxCollider = true;
                sprite.ResizeCollider();
	            button.Click += (sender, args) => OnTapStationOrBoard(currenLetter);
	        }
            foreach (var currentStation in _letterStationMap)
            {
                char currenLetter = currentStation.Key;
                var sprite = currentStation.Value;
                sprite.gameObject.AddComponent<BoxCollider>();
                var button = sprite.gameObject.AddComponent<UIButtonSimple>();
                sprite.autoResizeBoxCollider = true;
                sprite.ResizeCollider();
                button.Click += (sender, args) => OnTapStationOrBoard(currenLetter);
            }
		    
		}

		private void OnTapStationOrBoard(char letter)
		{
		    if (Application.MediaPlayer.IsLetterNowSound())
		    {
		        return;
		    }
		    // Stations whose letter has no board are ignored.
		    if (!_letterBoardMap.ContainsKey(letter))
		    {
		        return;
		    }

            var board = _letterBoardMap[letter];
            board.IsHighlighted = true;
            Application.MediaPlayer.SoundLetter(letter); 		    

		    // Reuses a timer already on the board, so repeated taps share one component. The board
		    // is un-highlighted 1.2 s after the tap, and the timer then goes with its handlers.
		    var watcher = board.gameObject.GetComponent<DispatcherTimer>() ?? board.gameObject.AddComponent<DispatcherTimer>();
		    watcher.Interval = TimeSpan.FromMilliseconds(1200);
		    watcher.Tick += (sender, args) =>
		    {
		        board.IsHighlighted = false;
		        Destroy(watcher);
		    };
		    watcher.Begin();
		}

		/// <summary>
		/// Plays the horn and runs the action 1.5 s later only if the page is still active; the
		/// timer stops and destroys itself on that single tick either way.
		/// </summary>
		private void SoundHorn(Action action)
		{	
			Application.MediaPlayer.PlaySound("effects/Horn");

			_hornTimer = gameObject.AddComponent<DispatcherTimer>();
			_hornTimer.Interval = TimeSpan.FromMilliseconds(1500);
			_hornTimer.Tick += (sender, args) =>
			{
				_hornTimer.Stop();
				Destroy(_hornTimer);
				
				if (!IsActiv)
					return;
			if (action != null)
				action();
			};
					
			_hornTimer.Begin();
		}

		/// <summary>
		/// Called on every touch frame and for each new task, so the timer is stopped and begun
		/// again each time, and it stays stopped while an animation runs. The looping 15 s timer is
		/// built once and reused until OnNavigatedTo destroys it; each tick plays the hint voice
		/// and shows the hint, or stops the timer when the page is inactive.
		/// </summary>
		private void RestartHintTimer()
		{
			StopHintTimer();
			if(_animationRun)return;
			if (_hintTimer == null)
			{
				_hintTimer = gameObject.AddComponent<DispatcherTimer>();
				_hintTimer.IsLooped = true;
				_hintTimer.Interval = TimeSpan.FromSeconds(15);
				_hintTimer.Tick += (sender, args) =>
				{
					if (!IsActiv)
					{
						_hintTimer.Stop();
						return;
					}
					Application.MediaPlayer.PlaySound("voices/activity1_hint");
					ShowHint();
				};
			}
			_hintTimer.Begin();
		}

		private void StopHintTimer()
		{
			if(_hintTimer!=null)
			_hintTimer.Stop();
		}

		private void ShowTask(int taskIndex)
		{
			Hand.gameObject.SetActive(false);
			if (Backgrounds[taskIndex] == null)
			{
				BackgroundImage.mainTexture = ResourcesWrapper.Load(BackgroundsPath[taskIndex], TextureFormat.ARGB32, FilterMode.Bilinear) as Texture;
			}
			else
			{
				BackgroundImage.mainTexture = Backgrounds[taskIndex];
			}

			BackgroundImage.UpdateAnchors();
			
			var task = Task.Tasks().ToList()[taskIndex];

			// Task colours use 0 to 255 per channel, so (255, 128, 0) becomes about (1, 0.5, 0).
			BackgroundColor.color = new Color(task.BackgroundColor.x / 255, task.BackgroundColor.y / 255, task.BackgroundColor.z / 255, 1);

            if (TasksAtlases[taskIndex].spriteMaterial.mainTexture == null)
            {
                TasksAtlases[taskIndex].spriteMaterial.mainTexture = ResourcesWrapper.Load(TasksAtlasesPath[taskIndex], TextureFormat.ARGB32, FilterMode.Bilinear) as Texture;

            }

			SetupRails();

			// strations and boards
            _strations.Clear();
		    _letterStationMap.Clear();
            // Stations and boards share LayoutBoards, so this one call clears both.
            LayoutBoards.RemoveAllChild();

		    Debug.Log("stationPosition");
		    for (int i = 0; i < task.Stations.Count; i++)
		    {
		        var position = task.Stations[i];
		        // Letters come from task.Name by index, so Name needs at least as many characters
		        // as Stations and as Boards, and Dictionary.Add throws on a repeated letter.
		        char letter = task.Name[i];
		        var station = AddImage(LayoutBoards, "station-" + letter, TasksAtlases[taskIndex], position);
                // Depths stack dots (30+) over boards (20+) over stations (10+); the layers stay
                // apart while each list has at most ten entries.
                station.depth = 10 + i; 
		        _strations.Add(station);
                _letterStationMap.Add(letter, station);
		    }

            _boards.Clear();
            _letterBoardMap.Clear();
            
            Debug.Log("boardPosition");
            for (int i = 0; i < task.Boards.Count; i++)
            {
                var position = task.Boards[i];
                char letter = task.Name[i];
                var boardObject = AddImage(LayoutBoards, "board-" + letter + "-off", TasksAtlases[taskIndex], position);
                boardObject.depth = 20 + i; 
                _boards.Add(boardObject);
                var board = boardObject.gameObject.AddComponent<BoardBehaviour>();
                board.Letter = letter.ToString();
                _letterBoardMap.Add(letter, board);
            }

            // dots
            _dots.Clear();
            LayoutDots.RemoveAllChild();
            Debug.Log("dotPosition");
            for (int i = 0; i < task.Dots.Count; i++)
		    {
		        var position = task.Dots[i];
                var dot = AddImage(LayoutDots, "dot_normal", DotsAtlas, position, true);
				dot.name = "dot_normal_" + i;
                dot.depth = 30 + i; 
				_dots.Add(dot);
		    }

			// Needs at least one dot; the line starts collapsed on the first.
			Line.Begin = Line.End = _dots[0].transform.localPosition;
			
			Line.gameObject.SetActive(true);
		}

        /// <summary>
        /// Plays nothing when the page is inactive or _indexCurrentDot is 0.
        /// </summary>
        private void StartTrainSound()
        {
            if (!IsActiv)
                return;
            if (_indexCurrentDot <= 0)
            {
                return;
            }
            Application.MediaPlayer.PlaySound("effects/trainMoving", false, startingFromBeginning: true);
        }

		private void ShowNextButton()
		{
			NextButton.SetActive(true);
			NextButtonHint.Begin(ScaleCoeff);
		}
        private void HideNextButton()
		{
			NextButton.SetActive(false);
			NextButtonHint.Stop();
		}


		/// <summary>
		/// All layout offsets multiply task coordinates by this factor; _backgroundImageSize is
		/// Task.DefaultSize at that scale, and its halves give the (-width/2, -height/2) origin for
		/// task coordinates.
		/// </summary>
		private void CalculateScaleCoefficient()
		{
			Vector2 screenSize = new Vector2(Screen.width, Screen.height);
			ScaleCoeff = Stretch.FindScaleCoefficientUniformToFill(screenSize, Task.DefaultSize);
			_backgroundImageSize = Task.DefaultSize * ScaleCoeff;
		}

		private UISprite AddImage(GameObject parent, string imageName, UIAtlas atlas, Vector2 position)
		{
			return AddImage(parent, imageName, atlas, position, false);
		}
		/// <summary>
		/// Adds a sprite under the parent, sized to its atlas entry over GraphicsCoefficient and
		/// scaled by ScaleCoeff. Dots are centred on their position; other sprites use a top-left
		/// pivot raised by their scaled height, so the position marks their bottom-left corner. A
		/// 200-pixel sprite at scale 0.5 and coefficient 1 is raised 100 units.
		/// </summary>
		private UISprite AddImage(GameObject parent, string imageName, UIAtlas atlas, Vector2 position, bool isDot)
		{
			
			var imageObject = NGUITools.AddChild<UISprite>(parent);
			imageObject.atlas = atlas;
			imageObject.spriteName = imageName;
			imageObject.name = imageName;
            imageObject.transform.localScale = Vector3.one * ScaleCoeff;
            var spriteData = atlas.GetSprite(imageName);
            var sourceSize = new Vector2(spriteData.width, spriteData.height) * ScaleCoeff;
            imageObject.width = (int)(spriteData.width / GraphicsCoefficient);
            imageObject.height = (int)(spriteData.height / GraphicsCoefficient);
            float currentXPosition, currentYPosition;
		    if (!isDot)
		    {
			    imageObject.pivot = UIWidget.Pivot.TopLeft;
		        currentXPosition = -_backgroundImageSize.x * 0.5f + position.x * ScaleCoeff;
				currentYPosition = -_backgroundImageSize.y * 0.5f + position.y * ScaleCoeff + sourceSize.y / GraphicsCoefficient;
		    }
		    else
		    {
			    imageObject.pivot = UIWidget.Pivot.Center;
			    currentXPosition = -_backgroundImageSize.x*0.5f + position.x*ScaleCoeff;
				currentYPosition = -_backgroundImageSize.y*0.5f + position.y*ScaleCoeff;
		    }
            imageObject.transform.localPosition = new Vector3(currentXPosition, currentYPosition);
            return imageObject;
		}

		private void OnTapNextTask()
		{
			HideNextButton();
			HomeButton.SetActive(false);
			ShowAchivements();
		}
		/// <summary>
		/// Clears _animationRun before leaving, as GoToTrainMenu does too.
		/// </summary>
		private void GoToBadgesPage()
		{
			_animationRun = false;
			ApplicationBase.NavigationController.NavitageTo(AchievementsPage, new BadgesPageNavigationArgs(true));
		}

		private void GoToTrainMenu()
		{
			_animationRun = false;
			ApplicationBase.NavigationController.NavitageTo(TrainsMenu);
		}

		/// <summary>
		/// _animationRun is set true here and only cleared by navigation or ShowCurrentTask. Before
		/// train 2 is unlocked, the last task shows the achievement layout with FinishAlphabet and
		/// the train menu, and other tasks with FinishRound and the badges page. Once unlocked,
		/// tasks cycle without the layout: with N tasks, index N - 1 wraps to 0 and is stored
		/// before the next task shows.
		/// </summary>
		private void ShowAchivements()
		{
			_animationRun = true;
			if (!Application.AppOptions.MenuEnabledTrain2)
			{
				if (_currentTaskIndex >= Task.Tasks().Count() - 1)
				{
					AchievementLayout.ShowLayout(TimeSpan.FromMilliseconds(5500), FinishAlphabet, GoToTrainMenu);
				}
				else
				{
			    	AchievementLayout.ShowLayout(TimeSpan.FromMilliseconds(5500), FinishRound, GoToBadgesPage);
				}
			}
			else
			{
				_currentTaskIndex++;
				if (_currentTaskIndex >= Task.Tasks().Count())
				{
					_currentTaskIndex = 0;
				}
				Application.AppOptions.ConnectDots_TaskIndex = _currentTaskIndex;
				ShowCurrentTask();
			}
		}

		/// <summary>
		/// Plays the finished task's whistle before advancing and storing the index; it is only
		/// passed for tasks before the last, so the new index stays in range.
		/// </summary>
		private void FinishRound()
		{
			Application.MediaPlayer.PlaySound(Task.Tasks().ToList()[_currentTaskIndex].WhistleSound);

			_currentTaskIndex++;
			Application.AppOptions.ConnectDots_TaskIndex = _currentTaskIndex;
		}

		/// <summary>
		/// Unlocks train 2, flags it as the new train to show, and restarts the activity from task
		/// 0.
		/// </summary>
		private void FinishAlphabet()
		{
			FlurryAgent.Instance.logEvent("unlocked train " + 2);
			Application.AppOptions.MenuEnabledTrain2 = true;
			Application.AppOptions.NeedShowNewTrain = 2;
			Application.AppOptions.ConnectDots_TaskIndex = 0;
			_currentTaskIndex = 0;
			Application.MediaPlayer.PlaySound("voices/won_engine");
		}
	}
}
