/*
 * Runs the letter-tracing activity, in which the child drags a train along the rails of each part
 * of a letter, first in upper case and then in lower case. OnNavigatedTo sizes everything from a
 * scale coefficient, subscribes TouchFrameReported and calls ShowTask, which builds one rail
 * texture per letter part and puts the train at the start of part 0. Each touch frame is snapped
 * to the nearest allowed point on the current part's line or circle manipulations. Reaching a
 * manipulation's end advances _indexCurrentManipulation, and finishing a part swaps in its solid
 * texture and animates the train to the next part. Losing the curve or lifting the finger rolls
 * the train back to the part's start while _animationRan blocks input. After the last part the
 * Next button appears, and OnTapNextTask switches case, steps through letters and sets, and may
 * show an achievement overlay before navigating away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.Input;
using Assets.FenvilorLib.Unity3D.Layout;
using Assets.FenvilorLib.Unity3D.Pages;
using Assets.FenvilorLib.Unity3D.ResourcesHelpers;
using Assets.FenvilorLib.Unity3D.StandardClassesExtended;
using Assets.FenvilorLib.Unity3D.Timer;
using Assets.Scripts.Pages.Badges;
using Assets.Scripts.Pages.TraceLetters;
using Flurry;
using UnityEngine;
using Random = System.Random;
using Screen = UnityEngine.Screen;

namespace Assets.Scripts.Pages {
    public class TraceLettersPage : PageBase {
        /// <summary>
        /// Base tolerance in design units for snapping a touch to a curve. OnNavigatedTo multiplies
        /// it by ScaleCoeff to get EpsilonMathing, so 200 * 0.5 gives 100.
        /// </summary>
        private const float EpsilonMathingNotScaled = 200f;
        /// <summary>
        /// A snapped point closer than this to a line manipulation's end counts as reaching that
        /// end. It is compared in scaled layout units and is not multiplied by ScaleCoeff.
        /// </summary>
        private const float EpsilonFinishPositionForLine = 40f;
        /// <summary>
        /// The same end test for circle manipulations, with a tighter distance than the one used
        /// for lines.
        /// </summary>
        private const float EpsilonFinishPositionForCircle = 20f;

        public GameObject HomeButton;
        public GameObject NextButton;
        public NextButtonHint NextButtonHint;
        public UITexture Train;
        public GameObject AchivementsLayout;
        public GameObject Whistle;
        public UISprite AchivementsBackground;
        /// <summary>
        /// Filled from GraphicCoefficient in Awake. Texture pixel sizes are divided by it whenever
        /// a widget's width and height are set.
        /// </summary>
        public float GraphicsCoefficient;
        public Vector3 ScaleObjectCoeff;
        public Transform ScaleObject;
        /// <summary>
        /// Ratio between the screen and DisplaySizeDefault, recomputed on every OnNavigatedTo.
        /// ConvertPosition, circle radii, widget sizes and EpsilonMathing all depend on it.
        /// </summary>
        public float ScaleCoeff;
        private List<char> _allLetters;
        /// <summary>
        /// This default is overwritten with EpsilonMathingNotScaled * ScaleCoeff on every
        /// navigation to the page.
        /// </summary>
        public float EpsilonMathing = 90f;

        private readonly Random _random = new Random();
        /// <summary>
        /// Letter being traced; OnTapNextTask advances it with char arithmetic.
        /// </summary>
        private char _currentLetter;
        private LettersSet _currentSet;
        private List<LetterTraceTask> _tasks;
        private LetterTraceTask _currentTask;
        private LetterCaseEnum _currentCase;
        /// <summary>
        /// Number of times the train was sent back to the start during the current task. ShowTask
        /// resets it, OnTapNextTask logs it, and the hint voice plays when it reaches 3.
        /// </summary>
        private int _countBackAnimations;
        public GameObject LettersBackgroundPartsLayout;

        public PageBase TrainMenuPage;
        public PageBase AchivementsPage;
        public PointerManipulationReporter TouchLayout;

        public GameObject DebugLinePrefub;
        public GameObject DebugCirclePrefub;
        public bool ShowDebugData;

        /// <summary>
        /// True while a roll-back or part-to-part animation runs. TouchFrameReported ignores all
        /// input while it is set.
        /// </summary>
        private bool _animationRan = false;
        /// <summary>
        /// Index into the current case's LetterPart list. It also indexes LettersBackgroundParts,
        /// which is built in the same order.
        /// </summary>
        private int _indexCurrentPart;
        /// <summary>
        /// Index, within the current part, of the manipulation the train is on. MoveTrainTo keeps
        /// it in step with the manipulation it snapped to.
        /// </summary>
        private int _indexCurrentManipulation;
        private Storyboard _trainAnimation;
        private DispatcherTimer _animationTimer;
        private bool _isHoverTrain;
        private bool _isPressedTrain;
        /// <summary>
        /// Id of the pointer that grabbed the train. Null means no drag is in progress, so a new
        /// touch must begin on the train.
        /// </summary>
        private int? _idOfActivTouch;
        private Vector3 _startDragOffset;
        private DispatcherTimer _showTrainsTimer;
        private DispatcherTimer _achivementTimer;
        /// <summary>
        /// Shift applied to touch positions so they share ConvertPosition's coordinate space; set
        /// in OnNavigatedTo.
        /// </summary>
        private Vector2 _touchOffset;

        /// <summary>
        /// Design resolution for which all letter coordinates and textures are laid out.
        /// </summary>
        public Vector2 DisplaySizeDefault = new Vector2(2048, 1536);

        /// <summary>
        /// One rail widget per letter part, in part order, so ShowSolidPart can reach a part's
        /// widget by its part number.
        /// </summary>
        public List<UITexture> LettersBackgroundParts = new List<UITexture>();

        public List<GameObject> DebugObjects = new List<GameObject>();

        protected override void Awake() {
            base.Awake();
            GraphicsCoefficient = GraphicCoefficient.GetCoefficient();

            _allLetters = LettersSet.AllLetters();
            _tasks = LetterTraceTask.Tasks();
            // The storyboard and the timers are components on this page's object. Later animations
            // destroy _trainAnimation and replace it with a fresh component.
            _trainAnimation = gameObject.AddComponent<Storyboard>();
            _showTrainsTimer = gameObject.AddComponent<DispatcherTimer>();
            _showTrainsTimer.Interval = TimeSpan.FromMilliseconds(5500);
            _showTrainsTimer.Tick += (s, args) => {
                // The timer can fire after the user has left the page, so only the active page
                // navigates.
                if (!IsActiv) {
                    return;
                }
                Whistle.SetActive(false);
                ApplicationBase.NavigationController.NavitageTo(TrainMenuPage);
            };
            _achivementTimer = gameObject.AddComponent<DispatcherTimer>();
            _achivementTimer.Interval = TimeSpan.FromMilliseconds(3000);
            _achivementTimer.Tick += (o, eventArgs) => {
                // The timer is stopped first so the badge navigation runs once each time it is
                // started.
                _achivementTimer.Stop();
                if (!IsActiv) {
                    return;
                }
                Whistle.SetActive(false);
                ApplicationBase.NavigationController.NavitageTo(AchivementsPage, new BadgesPageNavigationArgs(true));
            };
            var nextButton = NextButton.AddComponent<UIButtonSimple>();
            nextButton.Click += (sender, args) => OnTapNextTask();
        }

        protected override void Start() {
            base.Start();
            // Applies the inspector-set scale to ScaleObject once, when the page starts.
            ScaleObject.localScale = ScaleObjectCoeff;
        }

        /// <summary>
        /// Debug overlay: draws one line manipulation in already converted coordinates, above the
        /// rails at depth 50.
        /// </summary>
        private void DebugShowLine(Vector2 start,  Vector2 end) {
            GameObject lineObject = Instantiate(DebugLinePrefub) as GameObject;
            lineObject.transform.parent = LettersBackgroundPartsLayout.transform;
            var line = lineObject.GetComponent<Line>();
            line.Begin = start;
            line.End = end;
            line.Color = new Color(0, 0, 0, 1);
            line.Thickness = 10;
            line.transform.localScale = Vector3.one;
            line.Depth = 50;
        }

        /// <summary>
        /// Debug overlay for a circle manipulation. The int casts truncate the angles to whole
        /// degrees.
        /// </summary>
        private void DebugShowCircle(Vector2 center, float radius, float startAngle, float endAngle, bool ccw) {
            var circleObject = Instantiate(DebugCirclePrefub) as GameObject;
            circleObject.transform.parent = LettersBackgroundPartsLayout.transform;
            circleObject.transform.localPosition = Vector3.zero;
            circleObject.transform.localScale = Vector3.one;
            var circle = circleObject.GetComponent<DebugCircle>();
            circle.Center = center;
            circle.StartAngle = (int)startAngle;
            circle.EndAngle = (int)endAngle;
            circle.Ccw = ccw;
            circle.Radius = radius;
        }

        public override void OnNavigatedTo(object arg) {
            base.OnNavigatedTo(arg);
            FlurryAgent.Instance.logEvent("Trace letters(activity 2): Started.");
            // A completion timer left from the previous visit is removed so its Tick cannot show
            // the Next button over the new task.
            if (_animationTimer != null) Destroy(_animationTimer);
            Application.MediaPlayer.StopBackgroundMusic();
            ScaleCoeff = Stretch.FindScaleCoefficientUniformToFill(Stretch.ScreenSize, DisplaySizeDefault);
            var displaySize = DisplaySizeDefault * ScaleCoeff;
            // Together with the -Screen.height shift in TouchFrameReported, this moves the origin
            // to the top-left corner of the centred display area. For example, a 1280x800 screen
            // with a 1024x768 display gives (-128, 16). A touch at (128, 784) becomes (128, -16),
            // then (0, 0).
            _touchOffset = new Vector2(-(Screen.width - displaySize.x), Screen.height - displaySize.y) * 0.5f;

            _currentLetter = Application.AppOptions.TraceLetters_LastLetter;
            // Only set first letters, or 'a', are saved to TraceLetters_LastLetter, so this lookup
            // resumes at the start of the saved set. A value that matches no set falls back to the
            // first set.
            _currentSet = LettersSet.GetSets().FirstOrDefault(s => s.FirstLetter == _currentLetter) ?? LettersSet.GetSets().First();
            // First throws when no task has this letter, so each set's first letter needs a task.
            _currentTask = _tasks.First(t => t.Letter.Equals(_currentSet.FirstLetter));
            // Every visit starts with upper case.
            _currentCase = LetterCaseEnum.Upper;
            FlurryAgent.Instance.logEvent("activity_2_" + _currentSet.Name);
            // The engine texture depends on the train chosen in the menu. Its size is scaled the
            // same way as the rail textures.
            var trainTexture = ResourcesWrapper.Load("Images/trace_letter/engine-" + Application.AppOptions.MenuSelectedTrain, TextureFormat.ARGB32, FilterMode.Bilinear) as Texture;
            Train.mainTexture = trainTexture;
            Vector2 trainSize = new Vector2(trainTexture.width, trainTexture.height) * ScaleCoeff;
            Train.width = (int)(trainSize.x / GraphicsCoefficient);
            Train.height = (int)(trainSize.y / GraphicsCoefficient);
            var trainCollider = Train.GetComponent<BoxCollider>();
            // The collider is larger than the sprite: twice its width and 1.5 times its height.
            trainCollider.size = new Vector2(Train.width * 2f, Train.height * 1.5f);
            EpsilonMathing = EpsilonMathingNotScaled * ScaleCoeff;
            // The handler is subscribed on every visit and removed in OnNavigatedFrom. Without
            // that removal it would run once per past visit on every frame.
            TouchLayout.Manipulated += TouchFrameReported;
            ShowTask();
        }

        public override void OnNavigatedFrom() {
            base.OnNavigatedFrom();
            Application.MediaPlayer.StopAllSounds();
            TouchLayout.Manipulated -= TouchFrameReported;
            // Rail widgets are destroyed on leaving, so the next ShowTask rebuilds them at that
            // visit's scale.
            for (int i = 0; i < LettersBackgroundParts.Count; i++) {
                Destroy(LettersBackgroundParts[i].gameObject);
            }
            LettersBackgroundParts.Clear();
        }

        /// <summary>
        /// Drives dragging from the reporter's pointer list. With no active touch, a Down or Move
        /// pointer inside the train's bounds grabs the train if it snaps to the current part. With
        /// an active touch, lifting or losing the pointer sends the train back. Moving snaps the
        /// train, and a snap near the end of the current manipulation either jumps to the next
        /// manipulation or completes the part.
        /// </summary>
        private void TouchFrameReported(object sender, List<Pointer> pointCollection) {
            // No input is taken while the train is animating on its own.
            if (_animationRan) {
                return;
            }
            if (_idOfActivTouch == null) {
                Pointer pointer = GetPointsNearlyTrain(pointCollection).FirstOrDefault(p => p.Action == PointerActionEnum.Down || p.Action == PointerActionEnum.Move);
                if (pointer != null) {
                    // Subtracting the screen height here, then adding _touchOffset inside
                    // GetPointOnCurveNearly, gives design-area coordinates with y negative
                    // downward.
                    var pos = new Vector3(pointer.Position.x, pointer.Position.y-Screen.height);
                    var nearlyPointer = GetPointOnCurveNearly(pos);
                    if (nearlyPointer != null) {
                        MoveTrainTo(nearlyPointer.Value);
                        _indexCurrentManipulation = 0;
                        _idOfActivTouch = pointer.Id;
                        // The scale is reset and any running animation stopped so the train stays
                        // under the finger.
                        Train.transform.localScale = Vector3.one;
                        if (_trainAnimation != null) _trainAnimation.Stop();
                    }
                }
            } else {
                Pointer pointer = pointCollection.FirstOrDefault(p => p.Id == _idOfActivTouch);
                // A pointer missing from the frame is handled the same way as lifting the finger.
                if (pointer == null || pointer.Action == PointerActionEnum.Up) {
                    _idOfActivTouch = null;
                    if (_trainAnimation != null) _trainAnimation.Stop();
                    // A hidden train means the letter is already finished, so there is no
                    // roll-back and no failure is counted.
                    if (Train.gameObject.activeSelf) {
                        AnimateTrainOnStartPosition();
                        IncrementCountBackAnimations();
                    }
                } else if (pointer.Action == PointerActionEnum.Move){
                    var pos = new Vector3(pointer.Position.x, pointer.Position.y - Screen.height);
                    var nearlyPointer = GetPointOnCurveNearly(pos);
                    if (nearlyPointer != null) {
                        MoveTrainTo(nearlyPointer.Value);
                    } else {
                        // Leaving the tolerance band ends the drag and counts as a failure.
                        _idOfActivTouch = null;
                        AnimateTrainOnStartPosition();
                        IncrementCountBackAnimations();
                    }
                    // The end test uses the snapped point, not the raw touch.
                    if (nearlyPointer != null && IsPointNearlyEnd(nearlyPointer.Value.Key)) {
                        // On the part's last manipulation the drag ends, the part turns solid and
                        // the train moves on to the next part.
                        if (_indexCurrentManipulation+1 >= GetCurrentManipulations().Count) {
                            _idOfActivTouch = null;
                            ShowSolidPart(_indexCurrentPart);
                            AnimateTrainToNextStart();
                        } else {
                            // Otherwise the train jumps to the next manipulation's start, which
                            // also updates the index, and the same touch keeps dragging.
                            MoveTrainOnStartManipulation(_indexCurrentManipulation + 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets the indices, the failure count and the UI for the current letter and case. It
        /// then rebuilds the rail widgets from the task's parts, places the train at the start of
        /// part 0, and plays the spoken instruction followed by the letter's sound.
        /// </summary>
        private void ShowTask() {
            _idOfActivTouch = null;
            _indexCurrentPart = 0;
            _indexCurrentManipulation = 0;
            _countBackAnimations = 0;

            HideNextButton();
            AchivementsLayout.SetActive(false);
            HomeButton.SetActive(true);
            TouchLayout.gameObject.SetActive(true);
            Train.gameObject.SetActive(true);

            // The list is refilled in part order by the loop below.
            LettersBackgroundParts.Clear();
            if (_trainAnimation != null) {
                _trainAnimation.Stop();
            }
            // Re-enables input that an earlier animation may have left blocked.
            _animationRan = false;

            string joinString = _currentCase == LetterCaseEnum.Lower ? "lower-" : "upper-";
            var parts = _currentCase == LetterCaseEnum.Lower ? _currentTask.LowerCase : _currentTask.UpperCase;
            LettersBackgroundPartsLayout.RemoveAllChild();
            for (int i = 0; i < parts.Count; i++) {
                var part = parts[i];
                // For example, a set starting at 'a', letter 'b', upper case and part 1 give
                // Images/trace_letter/a/upper-b-1-rails. ShowSolidPart loads the matching -solid
                // file.
                string path = string.Format("Images/trace_letter/{0}/{1}{2}-{3}-rails",
                    _currentSet.FirstLetter,
                    joinString,
                    _currentTask.Letter,
                    i);
                var spriteRails = NGUITools.AddChild<UITexture>(LettersBackgroundPartsLayout);
                var texture = ResourcesWrapper.Load(path, TextureFormat.ARGB32, FilterMode.Bilinear) as Texture;
                spriteRails.mainTexture = texture;
                Vector2 size = new Vector2(texture.width, texture.height) * ScaleCoeff;
                // Texture pixels are scaled to the screen and then divided by GraphicsCoefficient:
                // 800 px * 0.5 / 2 gives a width of 200.
                spriteRails.width = (int)(size.x / GraphicsCoefficient);
                spriteRails.height = (int)(size.y / GraphicsCoefficient);
                spriteRails.name = "Rails_" + i;
                spriteRails.pivot = UIWidget.Pivot.TopLeft;
                // ImagePosition is the part's top-left corner in design units with y pointing
                // down. Its y is negated because layout y grows upward, which matches the TopLeft
                // pivot.
                spriteRails.transform.localPosition = new Vector3(part.ImagePosition.x, - part.ImagePosition.y) * ScaleCoeff;
                // Rails draw at depth 10 + ZIndex. ShowSolidPart adds 10 so the solid version
                // covers them.
                spriteRails.depth = 10 + part.ZIndex;
                LettersBackgroundParts.Add(spriteRails);
                // Automatic collider sizing stays off while tracing. AnimateTrainToNextStart turns
                // it on and resizes the colliders once the letter is done.
                spriteRails.autoResizeBoxCollider = false;
                spriteRails.gameObject.AddComponent<BoxCollider>();
                UIEventListener.Get(spriteRails.gameObject).onClick += go => {
                    // Tapping the rails speaks the letter, unless it is already being spoken or
                    // the achievement overlay is showing.
                    if (!Application.MediaPlayer.IsLetterNowSound() && !AchivementsLayout.gameObject.activeSelf) {
                        Application.MediaPlayer.SoundLetter(_currentLetter);
                    }
                };

                // Runs once per part, with the same result each time.
                foreach (GameObject debugObject in DebugObjects) {
                    debugObject.SetActive(ShowDebugData);
                }
                if (!ShowDebugData) {
                    Train.color = Color.white;
                } else {
                    // In debug mode the train is drawn half transparent, and each manipulation of
                    // the part is drawn as a line or an arc.
                    Train.color = new Color(1, 1, 1, 0.5f);
                    foreach (var manipulation in part.Manipulations) {
                        if (manipulation is LineLetterPart) {
                            var line = manipulation as LineLetterPart;
                            var start = ConvertPosition(line.Start);
                            var end = ConvertPosition(line.End);
                            DebugShowLine(start, end);
                        } else { // it`s circle
                            var circle = manipulation as CircleLetterPart;
                            DebugShowCircle(ConvertPosition(circle.Center), 
                                circle.Radius*ScaleCoeff, 
                                circle.StartAngle,
                                circle.EndAngle,
                                circle.Ccw);
                        }
                    }
                    
                }
            }
            MoveTarinOnStartPart();

            string sound = "voices/letters/" + Application.MediaPlayer.GetSoundForLetter(_currentTask.Letter);
            if (_currentCase == LetterCaseEnum.Upper) {
                // The 1-based position in the full alphabet picks the odd or even instruction
                // clip. 'a' at index 0 gives 1, which is odd; a letter missing from the list gives
                // 0, which is even.
                var letterIndex = _allLetters.IndexOf(_currentTask.Letter) + 1;
                var instruction = "voices/Activity2_instruction_" + ((letterIndex % 2 > 0) ? "odd" : "even");
                Application.MediaPlayer.PlaySoundsLine(instruction, sound);
            } else {
                Application.MediaPlayer.PlaySoundsLine("voices/Activity2_instruction_lowerCase", sound);
            }
        }

        /// <summary>
        /// Maps design coordinates (y down) to layout coordinates (y up) at screen scale: (100, 50)
        /// with ScaleCoeff 0.5 gives (50, -25).
        /// </summary>
        private Vector2 ConvertPosition(Vector2 position) {
            var point = position;
            return new Vector2(point.x, -position.y)*ScaleCoeff;
        }

        private void MoveTarinOnStartPart() {
            MoveTrainOnStartManipulation(0);
        }

        /// <summary>
        /// Places the train at a manipulation's entry point. For a line this is its Start. For a
        /// circle it is the StartAngle point when counter-clockwise and the EndAngle point when
        /// clockwise, so clockwise arcs are traced from EndAngle back to StartAngle.
        /// </summary>
        private void MoveTrainOnStartManipulation(int indexManipulation) {
            var manipulations = GetCurrentManipulations();
            var manipulation = manipulations[indexManipulation];
            if (manipulation is LineLetterPart) {
                var line = manipulation as LineLetterPart;
                MoveTrainTo(new KeyValuePair<Vector2, Manipulation>(ConvertPosition(line.Start), manipulation));
            } else {
                var circle = manipulation as CircleLetterPart;
                if (circle == null) {
                    Debug.Log("MoveTarinOnStartPart: manipulation can`t cast to LineLetterPart or CircleLetterPart.");
                    return;
                }
                var angle = circle.Ccw ? circle.StartAngle : circle.EndAngle;
                Vector2 point = GetPointOnCircle(circle.Center, circle.Radius, angle);
                MoveTrainTo(new KeyValuePair<Vector2, Manipulation>(point, circle));
            }
        }
        
        /// <summary>
        /// Counterpart of MoveTrainOnStartManipulation for the exit point, used when rolling back
        /// to the previous manipulation. It also records the given index.
        /// </summary>
        private void MoveTrainOnEndManipulation(int indexManipulation) {
            var manipulations = GetCurrentManipulations();
            var manipulation = manipulations[indexManipulation];
            if (manipulation is LineLetterPart) {
                var line = manipulation as LineLetterPart;
                MoveTrainTo(new KeyValuePair<Vector2, Manipulation>(ConvertPosition(line.End), manipulation));
            } else {
                var circle = manipulation as CircleLetterPart;
                if (circle == null) {
                    Debug.Log("MoveTarinOnStartPart: manipulation can`t cast to LineLetterPart or CircleLetterPart.");
                    return;
                }
                var angle = circle.Ccw ? circle.EndAngle : circle.StartAngle;
                MoveTrainTo(new KeyValuePair<Vector2, Manipulation>(GetPointOnCircle(circle.Center, circle.Radius, angle), circle));
            }
            _indexCurrentManipulation = indexManipulation;
        }
        
        /// <summary>
        /// Positions and rotates the train for a snapped point. On a line the heading is -90 -
        /// Angle. On a circle the heading is the point's polar angle around the centre, minus 180
        /// when the arc is clockwise. The index is then set to the manipulation's position in the
        /// current part.
        /// </summary>
        private void MoveTrainTo(KeyValuePair<Vector2,Manipulation> pointOnCurve) {
            var pointInPixels = pointOnCurve.Key;
            var manipulation = pointOnCurve.Value;
            if (manipulation == null || Train == null) {
                return;
            }
            if (manipulation is LineLetterPart) {
                var line = manipulation as LineLetterPart;
                Train.transform.localPosition = pointInPixels;
                Train.transform.localEulerAngles = new Vector3(0, 0, -90 - line.Angle);
            } else {
                var circle = manipulation as CircleLetterPart;
                if (circle == null) {
                    Debug.Log("MoveTrainTo: Cant cast manipulation to LineLetterPart or CircleLetterPart.");
                    return;
                }
                float addendum = circle.Ccw ? 0 : 180;
                var angle = CircleGetAngle(circle.Center, pointInPixels) - addendum;
                Train.transform.localEulerAngles = new Vector3(0, 0, angle);
                Train.transform.localPosition = pointInPixels;
            }
            _indexCurrentManipulation = GetCurrentManipulations().IndexOf(manipulation);
        }

        /// <summary>
        /// The angle is in degrees, counter-clockwise from +x in layout space. For example, 90
        /// degrees with radius 100 and ScaleCoeff 0.5 gives the converted centre plus (0, 50).
        /// </summary>
        private Vector2 GetPointOnCircle(Vector2 center, float radius, float startAngle) {
            var newRadius = radius * ScaleCoeff;
            var newCenter = ConvertPosition(center);
            var dir = new Vector2(Mathf.Cos(DegreesToRadian(startAngle)), Mathf.Sin(DegreesToRadian(startAngle)));
            var newPosition = newCenter + dir * newRadius;
            return newPosition;
        }

        /// <summary>
        /// Returns -180..180. Vector2.Angle is unsigned (0..180), so points below the converted
        /// centre get the negated value.
        /// </summary>
        private float CircleGetAngle(Vector2 center, Vector2 position) {
            var point = ConvertPosition(center);
            var train = position;
            var angle = Vector2.Angle(train - point, Vector2.right);
            if (point.y > train.y) {
                angle = -angle;
            }
            return angle;
        }

        private float DegreesToRadian(float angle){
            return angle*Mathf.PI/180;
        }

        private List<Manipulation> GetCurrentManipulations() {
            return GetCurrentLetterParts()[_indexCurrentPart].Manipulations;
        }

        /// <summary>
        /// Both indices must be in range for the current case's parts.
        /// </summary>
        private Manipulation GetCurrentManipulation() {
            return GetCurrentLetterParts()[_indexCurrentPart].Manipulations[_indexCurrentManipulation];
        }

        /// <summary>
        /// Parts for the active case. ShowTask, ShowSolidPart and the snapping code all index this
        /// same list.
        /// </summary>
        private List<LetterPart> GetCurrentLetterParts() {
            var parts = _currentCase == LetterCaseEnum.Lower ? _currentTask.LowerCase : _currentTask.UpperCase;
            return parts;
        }

        /// <summary>
        /// Shows the achievement overlay. It fades the background to alpha 187/255 over one second,
        /// then shows the whistle and destroys the storyboard it added. Leaving the page is left to
        /// the timer the caller starts.
        /// </summary>
        private void ShowAchivements() {
            Debug.Log("Show achivements");
            HideNextButton();
            HomeButton.gameObject.SetActive(false);
            AchivementsLayout.gameObject.SetActive(true);
            var layoutAnimate = AchivementsLayout.AddComponent<Storyboard>();
            layoutAnimate.Children.Clear();
            var backgroundAnimate = new DoubleAnimation{
                To = 187,
                Duration = TimeSpan.FromMilliseconds(1000),
            };
            backgroundAnimate.Tick +=v => {
                var alpha = (float)v;
                AchivementsBackground.color = new Color(0, 0, 0, alpha/255);
            };
            layoutAnimate.Children.Add(backgroundAnimate);
            layoutAnimate.Completed += (sender, args) => {
                Whistle.SetActive(true);
                Destroy(layoutAnimate);
            };
            layoutAnimate.Begin();
        }

        /// <summary>
        /// Blocks input and then takes one of two paths. If parts remain, it animates the train to
        /// the first manipulation of the next part. After the last part it starts a 200 ms timer
        /// that shows the Next button.
        /// </summary>
        private void AnimateTrainToNextStart() {
            Debug.Log("AnimateTrainToNextStart");
            _animationRan = true;
            var parts = GetCurrentLetterParts();
            if (_indexCurrentPart + 1 < parts.Count) {

                _animationRan = true;
                // The old storyboard, together with its Completed handler, is destroyed and
                // replaced.
                if (_trainAnimation != null) Destroy(_trainAnimation);
                _trainAnimation = gameObject.AddComponent<Storyboard>();

                _indexCurrentPart++;
                var part = parts[_indexCurrentPart];
                var manipulations = part.Manipulations;
                // Parts with no manipulations are shown solid straight away and skipped; the
                // recursive call moves the index on to the following part.
                if (manipulations.Count <= 0) {
                    ShowSolidPart(_indexCurrentPart);
                    AnimateTrainToNextStart();
                    return;
                }
                var firstManipulation = manipulations.First();
                Vector3 destinationPosition;
                float destinationAngle;
                if (firstManipulation is LineLetterPart) {
                    var line = firstManipulation as LineLetterPart;
                    destinationPosition = ConvertPosition(line.Start);
                    // Gives the same heading as MoveTrainTo's -90 - Angle, shifted by 360: Angle
                    // 30 gives 240, which equals -120.
                    destinationAngle = (270 - line.Angle) % 360;
                } else {
                    var circle = firstManipulation as CircleLetterPart;
                    if (circle == null) {
                        Debug.Log("AnimateTrainToNextStart: Cant cast manipulation to LineLetterPart or CircleLetterPart");
                        return;
                    }
                    var angle = circle.Ccw ? circle.StartAngle : circle.EndAngle;
                    destinationPosition = GetPointOnCircle(circle.Center, circle.Radius, angle);
                    // Adds 180 for clockwise arcs where MoveTrainTo subtracts 180; both give the
                    // same heading modulo 360.
                    destinationAngle = angle + (circle.Ccw ? 0 : 180);
                }
                var duration = TimeSpan.FromMilliseconds(500);
                var trainTransform = Train.transform;
                var animatePosition = new Vector3Animation {
                    Duration = duration,
                    From = trainTransform.localPosition,
                    To = destinationPosition,
                };
                animatePosition.Tick += vector3 => {
                    trainTransform.localPosition = (Vector3)vector3;
                };
                _trainAnimation.Children.Add(animatePosition);
                // localEulerAngles.z lies in 0..360, and C# % keeps the sign of the difference, so
                // the target stays within one turn of the current value. From 30 to 300 the train
                // rotates +270; from 300 to 30 it rotates -270.
                var currentAngle = trainTransform.localEulerAngles.z;
                var animateAngle = new DoubleAnimation {
                    Duration = duration,
                    From = currentAngle,
                    To = currentAngle + (destinationAngle - currentAngle) % 360,
                };
                animateAngle.Tick += angle => {
                    trainTransform.localEulerAngles = new Vector3(0, 0, (float)angle);
                };
                _trainAnimation.Children.Add(animateAngle);
                // When the animation ends, input resumes and the train snaps onto manipulation 0
                // of the new part, which also resets the manipulation index.
                _trainAnimation.Completed += (sender, args) => {
                    _animationRan = false;
                    if (!IsActiv) {
                        return;
                    }
                    MoveTrainOnStartManipulation(0);
                };
                _trainAnimation.Begin();
            } else {
                // After the last part the train stays where it is and _animationRan stays true, so
                // no more dragging happens until ShowTask runs.
                if (_animationTimer != null) Destroy(_animationTimer);
                _animationTimer = gameObject.AddComponent<DispatcherTimer>();
                _animationTimer.Interval = TimeSpan.FromMilliseconds(200);
                _animationTimer.Tick += (sender, args) => {
                    if (!IsActiv) {
                        return;
                    }
                    ShowNextButton();
                };
                _animationTimer.Begin();
                // Colliders switch to automatic sizing and are resized now that the letter is
                // complete.
                foreach (UITexture background in LettersBackgroundParts) {
                    background.autoResizeBoxCollider = true;
                    background.ResizeCollider();
                }
            }
        }

        /// <summary>
        /// Hides the train and the touch layer so the finished letter cannot be traced again. In
        /// lower case, the second of the pair, it also plays the correct sound.
        /// </summary>
        private void ShowNextButton() {
            if (_currentCase == LetterCaseEnum.Lower) {
                Application.MediaPlayer.StopAllSounds();
                Application.MediaPlayer.PlayCorrectSound();
            }
            Train.gameObject.SetActive(false);
            NextButton.SetActive(true);
            NextButtonHint.Begin(ScaleCoeff);
            TouchLayout.gameObject.SetActive(false);
        }

        private void HideNextButton() {
            NextButton.SetActive(false);
            NextButtonHint.Stop();
        }

        /// <summary>
        /// Swaps a part's rail texture for its solid version and plays a click. The widget's size
        /// is read before the swap and written back after it, keeping the size that ShowTask set.
        /// </summary>
        private void ShowSolidPart(int indexCurrentPart) {
            Application.MediaPlayer.PlaySound("effects/click", false);
            string joinString = _currentCase == LetterCaseEnum.Upper ? "upper-" : "lower-";
            string path = string.Format("Images/trace_letter/{0}/{1}{2}-{3}-solid",
                _currentSet.FirstLetter,
                joinString,
                _currentTask.Letter,
                indexCurrentPart);
            var texture = LettersBackgroundParts[indexCurrentPart];
            var size = texture.localSize;
            texture.mainTexture = ResourcesWrapper.Load(path, TextureFormat.ARGB32, FilterMode.Bilinear) as Texture;
            texture.width = (int)size.x;
            texture.height = (int)size.y;
            // Raises the part above rail widgets that share its ZIndex.
            texture.depth += 10;
            
        }

        /// <summary>
        /// True when the snapped point is near the current manipulation's exit point. For a line
        /// that is its End, within 40 units. For a circle it is the EndAngle point
        /// (counter-clockwise) or the StartAngle point (clockwise), within 20 units.
        /// </summary>
        private bool IsPointNearlyEnd(Vector2 point) {
            var currentLiner = GetCurrentManipulation() as LineLetterPart;
            if (currentLiner != null) {
                var end = ConvertPosition(currentLiner.End);
                return Vector2.Distance(end, point) < EpsilonFinishPositionForLine;
            }
            var currentCircle = GetCurrentManipulation() as CircleLetterPart;
            if (currentCircle == null) {
                Debug.Log("AnimateTrainOnStartPosition: Cant cast manipulation to LineLetterPart or CircleLetterPart.");
                return false;
            }
            float angle = currentCircle.Ccw ? currentCircle.EndAngle : currentCircle.StartAngle;
            Vector2 position = GetPointOnCircle(currentCircle.Center, currentCircle.Radius, angle);
            return Vector2.Distance(point, position) < EpsilonFinishPositionForCircle;
        }

        /// <summary>
        /// The hint plays only on the third failure and not on later ones, because the counter only
        /// grows until ShowTask resets it.
        /// </summary>
        private void IncrementCountBackAnimations() {
            Debug.Log("IncrementCountBackAnimations");
            _countBackAnimations++;
            if (_countBackAnimations == 3) {
                Application.MediaPlayer.PlaySound("voices/Activity2_hint");
            }
        }

        /// <summary>
        /// Rolls the train back along the current manipulation to its entry point. While the index
        /// is above 0, it then steps to the previous manipulation's exit point and repeats,
        /// retracing the whole part to its start. Input is blocked until 300 ms after the latest
        /// step, however long the roll takes.
        /// </summary>
        private void AnimateTrainOnStartPosition() {
            Debug.Log("AnimateTrainOnStartPosition");
            _animationRan = true;
            if (_animationTimer != null) Destroy(_animationTimer);
            _animationTimer = gameObject.AddComponent<DispatcherTimer>();
            _animationTimer.Interval = TimeSpan.FromMilliseconds(300);
            _animationTimer.Tick += (sender, o) => {
                _animationRan = false;
            };
            _animationTimer.Begin();

            if (_trainAnimation != null) Destroy(_trainAnimation);
            _trainAnimation = gameObject.AddComponent<Storyboard>();
            var manipulation = GetCurrentManipulation();
            var traintransform = Train.transform;
            if (manipulation is LineLetterPart) {
                var line = manipulation as LineLetterPart;
                var start = ConvertPosition(line.Start);
                var end = traintransform.localPosition;
                // Takes 30 ms per unit of distance, so 100 units back to the start take 3 s.
                var duration = TimeSpan.FromMilliseconds(Vector3.Distance(start, end) * 30);
                var animateLinear = new Vector3Animation {
                    From = end,
                    To = start,
                    Duration = duration,
                };
                animateLinear.Tick += vector3 => {
                    traintransform.localPosition = (Vector3)vector3;
                };
                _trainAnimation.Children.Add(animateLinear);
                _trainAnimation.Completed += (sender, args) => {
                    // At manipulation 0 the train snaps to the part's start. Otherwise it moves to
                    // the previous manipulation's exit point and this method recurses.
                    if (_indexCurrentManipulation == 0) MoveTarinOnStartPart();
                    else {
                        _indexCurrentManipulation--;
                        MoveTrainOnEndManipulation(_indexCurrentManipulation);
                        AnimateTrainOnStartPosition();
                    }
                };
                _trainAnimation.Begin();
            } else {
                var circle = manipulation as CircleLetterPart;
                if (circle == null) {
                    Debug.Log("AnimateTrainOnStartPosition: Cant cast manipulation to LineLetterPart or CircleLetterPart.");
                    return;
                }
                var center = ConvertPosition(circle.Center);
                var radius = circle.Radius * ScaleCoeff;
                int ccWAddendum = circle.Ccw ? 0 : 180;
                // Recovers the train's polar angle from its heading by removing the 180 offset
                // used for clockwise arcs; the result equals the polar angle modulo 360.
                float startAngle = traintransform.localEulerAngles.z - ccWAddendum;
                float endAngle = circle.Ccw ? circle.StartAngle : circle.EndAngle;
                float delta = endAngle - startAngle;
                // For clockwise arcs a negative delta is wrapped forward by 360: starting at 300
                // with a target of 90 gives -210, which becomes 150.
                if (!circle.Ccw && delta < 0) delta += 360;
                // Takes 100 ms per degree, so a 90 degree roll lasts 9 s.
                var duration = TimeSpan.FromMilliseconds(Math.Abs(delta) * 100);
                if (_trainAnimation!= null) {
                    Destroy(_trainAnimation);
                }
                _trainAnimation = gameObject.AddComponent<Storyboard>();
                var animateAngle = new DoubleAnimation {
                    Duration = duration, 
                    From = startAngle, 
                    To = startAngle + delta };
                // Each tick restores the heading from the polar angle, adding the clockwise
                // offset, and places the train on the circle at that angle.
                animateAngle.Tick += v => {
                    var angel = (float) v;
                    traintransform.localEulerAngles = new Vector3(0, 0, angel + ccWAddendum);
                    var x = center.x + radius * Mathf.Cos(DegreesToRadian(angel));
                    var y = center.y + radius * Mathf.Sin(DegreesToRadian(angel));
                    traintransform.localPosition = new Vector3(x, y);
                };
                _trainAnimation.Children.Add(animateAngle);
                _trainAnimation.Completed += (sender, args) => {
                    // The scale is reset before the next step begins.
                    Train.transform.localScale = new Vector3(1, 1, 1);
                    if (_indexCurrentManipulation == 0) MoveTarinOnStartPart();
                    else {
                        _indexCurrentManipulation--;
                        MoveTrainOnEndManipulation(_indexCurrentManipulation);
                        AnimateTrainOnStartPosition();
                    }
                };
                _trainAnimation.Begin();
            }
            


            
        }

        /// <summary>
        /// Keeps only the pointers inside the train sprite's bounds, measured in TouchLayout space.
        /// Positions are shifted by half the screen so they are relative to the screen centre.
        /// </summary>
        private IEnumerable<Pointer> GetPointsNearlyTrain(IEnumerable<Pointer> pointCollection) {
            var bounds = Train.CalculateBounds(TouchLayout.transform);
            var offset = new Vector3(Screen.width, Screen.height)*0.5f;
            return pointCollection.Where(pointer => bounds.Contains(pointer.Position - offset));
        }

        /// <summary>
        /// Snaps a touch to the closest allowed point on the current part. Lines compete by
        /// perpendicular distance under EpsilonMathing, and the foot of the perpendicular must lie
        /// inside the segment's box. Circles compete by how far the projected point is from the
        /// train: the touch must fall in a ring of ±EpsilonMathing around the radius, inside the
        /// arc's angles, and on the allowed side of the train's heading. The best candidate wins
        /// only if its score is under 150; otherwise the result is null.
        /// </summary>
        private KeyValuePair<Vector2, Manipulation>? GetPointOnCurveNearly(Vector2 rawPosition) {
            // _touchOffset completes the move into design-area coordinates that began with
            // subtracting Screen.height in the caller.
            var position = rawPosition + _touchOffset;
            KeyValuePair<Vector2, Manipulation>? result = null;
            var manipulIations = GetCurrentLetterParts()[_indexCurrentPart].Manipulations;
            if (manipulIations == null || manipulIations.Count == 0) {
                return null;
            }
            // Running best score. It starts at 800, and each accepted candidate lowers it.
            double epsilon = 800;
            Vector2 nearly = new Vector2();
            Manipulation nearlyManipulation = null;
            foreach (Manipulation manipulation in manipulIations) {
                if (manipulation is LineLetterPart) {
                    var line = manipulation as LineLetterPart;
                    Vector2 start = ConvertPosition(line.Start);
                    Vector2 end = ConvertPosition(line.End);
                    var geometric = new GeometryLine(start, end);
                    float mainDistance;
                    // K and L both zero are treated as a vertical segment, measured by x distance
                    // to start.
                    if (geometric.K == 0 && geometric.L == 0) {
                        mainDistance = Mathf.Abs(start.x - position.x);
                    } else {
                        // Perpendicular distance to y = K*x + L: K 1, L 0 and point (0, 10) give
                        // 10/sqrt 2, about 7.07.
                        mainDistance = Mathf.Abs(position.y - (geometric.K*position.x) - geometric.L) / Mathf.Sqrt(1 + geometric.K * geometric.K);
                    }
                    if (mainDistance < EpsilonMathing) {
                        Vector2 projectedPoint;
                        // K 0 with L non-zero is a horizontal line, so the projection keeps the
                        // touch's x and takes the line's y.
                        if (geometric.K == 0) {
                            if (geometric.L == 0) {
                                projectedPoint = new Vector2(geometric.Point1.x, position.y);
                            } else {
                                projectedPoint = new Vector2(position.x, geometric.Point1.y);
                            }
                        } else {
                            // Intersects the line with the perpendicular through the touch, whose
                            // slope is -1/K. For y = x and touch (0, 10) the foot is (5, 5).
                            float invertedK = -1 / geometric.K;
                            float invertedL = position.y - position.x * invertedK;
                            float x = (invertedL - geometric.L) / (geometric.K - invertedK);
                            projectedPoint = new Vector2(x, geometric.K * x + geometric.L);
                        }
                        var xmin = Mathf.Min(start.x, end.x);
                        var ymin = Mathf.Min(start.y, end.y);
                        var xmax = Mathf.Max(start.x, end.x);
                        var ymax = Mathf.Max(start.y, end.y);
                        // Feet outside the segment's bounding box are rejected, so a touch beyond
                        // either end does not snap to the extended line.
                        if (projectedPoint.x >= xmin && projectedPoint.x <= xmax &&
                            projectedPoint.y >= ymin && projectedPoint.y <= ymax
                            && mainDistance < epsilon) {
                            epsilon = mainDistance;
                            nearly = projectedPoint;
                            nearlyManipulation = line;
                        }
                    }
                } else { // it`s circle
                    var circle = manipulation as CircleLetterPart;
                    if (circle == null) {
                        Debug.Log("O_o");
                        return null;
                    }
                    Vector2 center = ConvertPosition(circle.Center);
                    var radius = circle.Radius * ScaleCoeff;
                    // Only touches within ±EpsilonMathing of the scaled radius are considered.
                    var bigRadius = radius + EpsilonMathing;
                    var smallRadius = radius - EpsilonMathing;
                    var distance = Vector2.Distance(center, position);
                    if (distance > smallRadius && distance < bigRadius) {
                        // Scales the offset from the centre onto the circle: distance 120 with
                        // radius 100 gives a factor of 0.833.
                        var scale = radius/distance;
                        Vector2 relativePosition = (position - center);
                        Vector2 scaledPosition = relativePosition * scale;


                        // For circles the score is how far the projected point lies from the
                        // train, not from the touch.
                        var difference = Vector2.Distance((Vector2)Train.transform.localPosition - center, scaledPosition);

                        // Converts to 0..360, counter-clockwise from +x.
                        var manipulationPointAngle = Vector2.Angle(scaledPosition, Vector2.right);
                        if (scaledPosition.y < 0) {
                            manipulationPointAngle = 360 - manipulationPointAngle;
                        }
                        if (!circle.Ccw) {
                            // For clockwise arcs, angles past EndAngle are moved down by 360, so
                            // an arc with a negative StartAngle can still match.
                            if (manipulationPointAngle > circle.EndAngle) {
                                manipulationPointAngle -= 360;
                            }
                        }

                        var manipulationPoint = center + scaledPosition;
                        const double angleThreshold = 1;
                        var manipulationAngle = manipulationPointAngle;
                        var trainAngle = Train.transform.localEulerAngles.z;
                        // Direction check against the train's heading. On counter-clockwise arcs
                        // the point's angle may be at most 1 degree below the heading. On
                        // clockwise arcs it must be more than 1 degree below it.
                        var ccwRaw = circle.Ccw == ((manipulationAngle - trainAngle) >= -angleThreshold);
                        if (manipulationAngle >= circle.StartAngle &&
                            manipulationAngle <= circle.EndAngle &&
                            ccwRaw && difference < epsilon) {
                            epsilon = difference;
                            nearly = manipulationPoint;
                            nearlyManipulation = circle;
                        }                       
                    }
                }
                
            }
            // Even the best candidate is rejected when its score is 150 or more.
            if (epsilon < 150) {
                result = new KeyValuePair<Vector2, Manipulation>(nearly, nearlyManipulation);
            }
            return result;
        }

        /// <summary>
        /// Handles the Next button. Upper case goes on to lower case of the same letter; lower case
        /// returns to upper case and advances the letter. Finishing 'z' while train 3 is locked
        /// unlocks it and leaves for the train menu. Finishing a set while train 3 is still locked
        /// shows a badge and leaves for the achievements page. Every other path runs ShowTask
        /// again.
        /// </summary>
        private void OnTapNextTask() {
            Debug.Log("Next task");

            FlurryAgent.Instance.logEvent("Trace letters: letter " + _currentTask.Letter + " case:" + _currentCase + " finished. Failures:" +
                                          _countBackAnimations);
            switch (_currentCase) {
                case LetterCaseEnum.Upper:
                    _currentCase = LetterCaseEnum.Lower;
                    break;
                case LetterCaseEnum.Lower:
                    _currentCase = LetterCaseEnum.Upper;

                    // Reached only by finishing 'z' while train 3 is still locked; progress
                    // restarts at 'a'.
                    if(_currentLetter == 'z' && !Application.AppOptions.MenuEnabledTrain3) {
                        Application.AppOptions.MenuEnabledTrain3 = true;
                        Application.AppOptions.NeedShowNewTrain = 3;
                        FlurryAgent.Instance.logEvent("unlocked train " + 3);
                        _currentLetter = 'a';
                        Application.AppOptions.TraceLetters_LastLetter = _currentLetter;
                        Application.MediaPlayer.PlaySound("voices/won_engine");
                        ShowAchivements();
                        // The overlay stays up until the 5.5 s timer navigates to the train menu;
                        // ShowTask is not called.
                        _showTrainsTimer.Begin();
                        return;
                    }

                    // char arithmetic: 'c' becomes 'd'.
                    _currentLetter++;

                    // Past the set's last letter, progress moves to the next set's first letter,
                    // or to 'a' when there is none. Only then is it saved.
                    if (_currentLetter > _currentSet.LastLetter) {
                        _currentLetter = _currentSet.NextSetFirstLetter ?? 'a';
                        Application.AppOptions.TraceLetters_LastLetter = _currentLetter;
                        _currentSet =
                            LettersSet.GetSets()
                                .FirstOrDefault(s => s.FirstLetter == _currentLetter) ?? LettersSet.GetSets().First();

                        FlurryAgent.Instance.logEvent("activity_2_" + _currentSet.Name);
                        if (!Application.AppOptions.MenuEnabledTrain3) {
                            // Next(3) yields 0..2, so one of the three badge clips numbered 1..3
                            // plays.
                            var random = _random.Next(3) + 1;
                            Application.MediaPlayer.PlaySound("voices/won_badge" + random);
                            ShowAchivements();
                            _achivementTimer.Begin();
                            return;
                        }
                    }

                    // First throws if the letter has no task, so every letter in every set needs
                    // one.
                    _currentTask = _tasks.First(t => t.Letter.Equals(_currentLetter));
                    _indexCurrentPart = 0;
                    _indexCurrentManipulation = 0;
                    break;
            }
            ShowTask();
        }
    }
}
