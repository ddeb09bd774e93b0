/*
 * Runs one wagon of the box-sorting train: a sliding door the player drags open, and a zone that
 * accepts boxes whose letter matches the wagon's. Door input comes through the collider listeners
 * and moves the door with the drag. Past the midpoint, an opening animation takes over and raises
 * DoorOpened; releasing earlier slides the door shut. Accepted boxes are counted: the first raises
 * FirstBoxLoaded and the second marks the wagon solved. A hint loop repeats the instruction voice
 * every 15 seconds and, for letter 'a', animates a half-open door, sharing the IsCanOpen lock with
 * the drag code.
 */
using System;
using Assets.FenvilorLib.Unity3D;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.ResourcesHelpers;
using Assets.FenvilorLib.Unity3D.Timer;
using UnityEngine;

namespace Assets.Scripts.Pages.SortBoxes
{
    public class Wagon : MonoBehaviour
    {
        public UISprite DoorView;

        public UISprite DoorLabel;

        public BoxCollider DoorBoxCollider;

        public BoxCollider PlaceForBoxes;

        /// <summary>
        /// Local Y positions that the first and second loaded boxes move to inside the wagon.
        /// </summary>
        public float FirstBoxPositionY = 165;

        public float SecondBoxPositionY = 245;

        /// <summary>
        /// Gates door dragging and release. It is cleared while the hint or the opening animation
        /// runs, and set again when the hint ends or from outside.
        /// </summary>
        public bool IsCanOpen = false;

        public UISprite View;

        public UITexture HintHand;

        private char _letter;

		public  bool IsSolved = false;

        public event EventHandler Solved;

        public event EventHandler FirstBoxLoaded;

        public event EventHandler DoorOpened;

        private DispatcherTimer _doorHintTimer;

        /// <summary>
        /// True from StartHintLooper until the player first drags the door; while it is set,
        /// releasing the door restarts the hint loop.
        /// </summary>
        private bool _needShowDoorHint;

        private Storyboard _hintAnimation;

        /// <summary>
        /// Door X positions when fully open and fully closed. The drag threshold is their midpoint,
        /// for example (376 + -100) / 2 = 138.
        /// </summary>
        public float DoorOpenPositionX = -100;

        public float DoorClosePositionX = 376;

        /// <summary>
        /// One storyboard is shared by opening and closing; starting either destroys the previous
        /// one, so the newer run replaces the older.
        /// </summary>
        private Storyboard _doorAnimation;

		/// <summary>
		/// Counts boxes accepted into this wagon. The count decides each arrival's position, depth
		/// and which event is raised.
		/// </summary>
		private uint _boxesCountInner = 0;

        void Awake()
        {
            // Routes pointer input on the door's collider to the drag, press and click handlers.
            var eventListener = UIEventListener.Get(DoorBoxCollider.gameObject);
			eventListener.onDrag += (go, delta) => OnDoorDrag (delta);
			eventListener.onPress += (go, state) => OnDoorPress (state);
            eventListener.onClick += (go) => OnDoorClick();
        }

        protected virtual void OnFirstBoxLoaded()
        {
            var handler = FirstBoxLoaded;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// IsSolved is set before Solved is raised, so handlers and later door clicks already see
        /// the wagon as solved.
        /// </summary>
        protected virtual void OnSolved()
        {
            IsSolved = true;
            var handler = Solved;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        protected virtual void OnDoorOpened()
        {
            var handler = DoorOpened;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Binds the wagon to a letter by picking the door label sprite, sized as the atlas sprite
        /// divided by the graphic coefficient. It then tears down any hint hand, hint timer and
        /// door animations left from earlier use.
        /// </summary>
        public void SetLetter(char letter)
        {
            _letter = letter;

            DoorLabel.spriteName = "door-" + letter;
            var coefficient = GraphicCoefficient.GetCoefficient();
            DoorLabel.width = (int)(DoorLabel.GetAtlasSprite().width / coefficient);
            DoorLabel.height = (int)(DoorLabel.GetAtlasSprite().height / coefficient);

            HintHand.gameObject.SetActive(false);

            if (_doorHintTimer != null)
                Destroy(_doorHintTimer);

            if (_hintAnimation != null)
                Destroy(_hintAnimation);

            if (_doorAnimation != null)
                Destroy(_doorAnimation);
        }

        public char GetLetter()
        {
            return _letter;
        }

        private void OnDoorDrag(Vector2 delta)
        {
            // Any drag ends the repeating hint for good, even while the door is locked.
            if(_needShowDoorHint)
            {
                _needShowDoorHint = false;
                StopHintLooper();
            }

            if (!IsCanOpen)
                return;

            var posY = DoorView.transform.localPosition.y;
            // The drag delta is divided by the layout scale to get local units; for example, a
            // delta of -20 at scale 0.5 moves the door 40 units left.
            var posX = DoorView.transform.localPosition.x + delta.x / SortBoxesPage.ScaleCoeff;
            // Clamped so the door cannot be dragged right past its closed position.
            if (posX > DoorClosePositionX)
                posX = DoorClosePositionX;

            // Once the door passes the midpoint, the rest of the slide is animated and DoorOpened
            // follows; before that, the door just tracks the finger.
            if(posX < (DoorClosePositionX + DoorOpenPositionX)/2)
            {
                ShowOpeningAnimation();
            }
            else
            {
                DoorView.transform.localPosition = new Vector3(posX, posY);
            }
        }

		/// <summary>
		/// Releasing an openable door slides it back closed, so a drag that stops short of the
		/// midpoint has no lasting effect. The hint loop restarts only if the player has not
		/// dragged yet.
		/// </summary>
		private void OnDoorPress(bool isDown) {
			if ((IsCanOpen) && (!isDown)) {
                ShowClosingAnimation();

                if (_needShowDoorHint)
                    RestartHintLooper();
            }
		}

		/// <summary>
		/// A dropped object is accepted only if it has a Box component, its letter matches this
		/// wagon's and its outline lies inside PlaceForBoxes. Otherwise the method returns with no
		/// effect.
		/// </summary>
		private void OnDrop(GameObject dropedObject)
        {
            var box = dropedObject.GetComponent<Box>();
        
            if (box == null)
                return;

            if (box.GetLettert() != _letter)
                return;

            if (!BoxInnerPlace(box))
                return;

            // The flag is static, so dragging is switched off for all boxes until the page enables
            // it again for the next round.
            Box.IsDraggable = false;
            box.StopAnimation();

            _boxesCountInner ++;

			// The first box goes to the lower slot and raises FirstBoxLoaded; any later box goes
			// to the second slot, one depth higher, and marks the wagon solved.
			if (_boxesCountInner  == 1) {
				box.MoveToWagon (this, FirstBoxPositionY, View.depth + 1);
                OnFirstBoxLoaded();
            } else {
				box.MoveToWagon (this, SecondBoxPositionY, View.depth + 2);
                OnSolved();
            }
        }

        private bool BoxInnerPlace(Box box)
        {
            var parent = box.transform.parent;
            // The box is briefly reparented under the wagon so that its localPosition is read in
            // the wagon's space; it is then returned to its own parent.
            box.transform.parent = transform;
            var pos = box.transform.localPosition;
            // Collider size is multiplied by MinScale, which treats the box position as its centre
            // and takes its footprint at its smallest scale.
            var size = box.BoxCollider.size * box.MinScale;
            box.transform.parent = parent;

            var posTL = pos - size * 0.5f;
            var posBR = pos + size * 0.5f;

            var zoneTL = PlaceForBoxes.center - PlaceForBoxes.size * 0.5f;
            var zoneBR = PlaceForBoxes.center + PlaceForBoxes.size*0.5f;

            // Comparisons are strict, so the whole box rectangle must lie inside the zone and
            // touching an edge fails. For example, a zone at centre (0,0) with size (200,100) and
            // a box at (10,0) with size (50,40) spanning x -15..35 and y -20..20 fits.
            return posTL.x > zoneTL.x  &&  posTL.y > zoneTL.y  &&  posBR.x < zoneBR.x  &&  posBR.y < zoneBR.y;
        }

        public void StartHintLooper()
        {
            _needShowDoorHint = true;
            RestartHintLooper();
        }

        /// <summary>
        /// Before the intro has been voiced, the instruction and hint play at once. A fresh looping
        /// timer then replays them every 15 seconds, replacing any earlier timer.
        /// </summary>
        private void RestartHintLooper()
        {
            if (!Application.AppOptions.SortBoxes_IntroSounded)
            {
				Application.MediaPlayer.PlaySound("voices/Activity4_instruction_slide_new", false);
                ShowHint();
            }

            StopHintLooper();

            if (_doorHintTimer != null)
                Destroy(_doorHintTimer);

            _doorHintTimer = gameObject.AddComponent<DispatcherTimer>();
            _doorHintTimer.Interval = TimeSpan.FromSeconds(15);
            _doorHintTimer.IsLooped = true;
            _doorHintTimer.Tick += (sender, args) =>
            {
				Application.MediaPlayer.PlaySound("voices/Activity4_instruction_slide_new", false);
                ShowHint();
            };
            _doorHintTimer.Begin();
        }

        /// <summary>
        /// Stops the timer and the instruction voice without destroying the timer;
        /// RestartHintLooper replaces it later.
        /// </summary>
        public void StopHintLooper()
        {
            if (_doorHintTimer != null)
            {
				Application.MediaPlayer.StopSound("voices/Activity4_instruction_slide_new");
                _doorHintTimer.Stop();
            }
        }

        private void ShowHint()
        {
            // The door demonstration runs only for letter 'a' and only while hint mode is on.
            if ((_letter != 'a')  ||  !_needShowDoorHint)
                return;

            // Locks the door so player input cannot fight the demonstration; the storyboard's
            // completion unlocks it.
            IsCanOpen = false;

            HintHand.gameObject.SetActive(true);
            HintHand.depth = DoorView.depth + 1;

            if (_hintAnimation != null)
                Destroy(_hintAnimation);

            const double changeTime = 1000;
            const double pauseTime = 300;
            const double blinkTime = 250;

            var y = DoorView.transform.localPosition.y;
		
            _hintAnimation = gameObject.AddComponent<Storyboard>();
            var timeSpan = TimeSpan.FromMilliseconds(changeTime);
            var timeSpanPause = TimeSpan.FromMilliseconds(pauseTime);
            // After a 300 ms pause, the door slides over 1000 ms from closed to exactly the
            // midpoint, which stays short of the opening threshold. When this finishes, the door
            // closes again.
            var animation = new DoubleAnimation
            {
                BeginTime = timeSpanPause,
                Duration = timeSpan, 
                From = DoorClosePositionX, 
                To = (DoorClosePositionX + DoorOpenPositionX)/2
            };

            animation.Tick += newX =>
            {
	            DoorView.transform.localPosition = new Vector3((float) newX, y);
            };
            

            _hintAnimation.Children.Add(animation);
            _hintAnimation.Completed += (sender, args) =>
            {
                IsCanOpen = true;
                HintHand.gameObject.SetActive(false);
                ShowClosingAnimation();

                Destroy(_hintAnimation);
            };
            _hintAnimation.Begin();

            
        }

        /// <summary>
        /// Locks dragging and slides the door from wherever it is to the open position over one
        /// second, with the sliding sound. It then plays the bang, raises DoorOpened and ends the
        /// hint loop. IsCanOpen stays false afterwards, so the open door ignores drag and release.
        /// </summary>
        private void ShowOpeningAnimation() 
        {
            if (_doorAnimation != null) 
                Destroy(_doorAnimation);
            
            IsCanOpen = false;

            var y = DoorView.transform.localPosition.y;
            _doorAnimation = gameObject.AddComponent<Storyboard>();

            var animation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(1000),
                From = DoorView.transform.localPosition.x,
                To = DoorOpenPositionX,
            };

            animation.Tick += newX => DoorView.transform.localPosition = new Vector3((float)newX, y);
            _doorAnimation.Children.Add(animation);
            _doorAnimation.Completed += (sender, args) =>
            {
                Application.MediaPlayer.StopSound("effects/Activity4_doorSliding");
                Application.MediaPlayer.PlaySound("effects/Activity4_doorBangs", false);
                OnDoorOpened();
                StopHintLooper();
                Destroy(_doorAnimation);
            };
            _doorAnimation.Begin();

            Application.MediaPlayer.PlaySound("effects/Activity4_doorSliding", false);

        }

        public void ShowClosingAnimation() {
            ShowClosingAnimation(null);
        }

        /// <summary>
        /// Slides the door from its current X back to closed over one second, then plays the bang
        /// and runs the optional callback. The page uses the callback to show the next button after
        /// a solved wagon.
        /// </summary>
        public void ShowClosingAnimation(Action action) {

            if (_doorAnimation != null) 
                Destroy(_doorAnimation);

            var y = DoorView.transform.localPosition.y;
            _doorAnimation = gameObject.AddComponent<Storyboard>();

            var animation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(1000),
                From = DoorView.transform.localPosition.x,
                To = DoorClosePositionX,
            };

            animation.Tick += newX => DoorView.transform.localPosition = new Vector3((float)newX, y);

            _doorAnimation.Children.Add(animation);
            _doorAnimation.Completed += (sender, args) => {

                Application.MediaPlayer.StopSound("effects/Activity4_doorSliding");
                Application.MediaPlayer.PlaySound("effects/Activity4_doorBangs", false);

                if (action != null) 
                    action();

                Destroy(_doorAnimation);
            };
            _doorAnimation.Begin();

            Application.MediaPlayer.PlaySound("effects/Activity4_doorSliding", false);
        }

        private void OnDoorClick()
        {
            Debug.Log("OnDoorClick IsSolved:"+IsSolved);
            // Once the wagon is solved, tapping the door voices the letter name, a linking phrase
            // and the letter's phonics sound.
            if(IsSolved)
            {
                var soundForLetter = Application.MediaPlayer.GetSoundForLetter(_letter);
                Application.MediaPlayer.SoundLetterAndPhonics(new[] { "voices/letters/" + soundForLetter, "voices/activity4_phonicsLetter", "voices/phonics/" + _letter });
            }
        }
    }
}
