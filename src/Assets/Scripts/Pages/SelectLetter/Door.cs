/*
 * Implements a sliding door that hides a letter. Dragging it upward past the midpoint between
 * MinYPosition and MaxYPosition plays the opening animation and then raises DoorOpened, while
 * releasing earlier slides it back closed. Three taps show a hint that lifts the door halfway and
 * drops it again. The static _isAnimationRun flag is set by OpenDoor, CloseDoor and ShowHint and
 * cleared when their animations finish; while set, it blocks drag and release handling on every
 * Door instance. The static ListenTouchManipulations switch turns off input on all doors.
 */
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.ResourcesHelpers;
using System;
using UnityEngine;

namespace Assets.Scripts.Pages.SelectLetter
{
	public class Door : MonoBehaviour {
		/// <summary>
		/// Shared by all doors, so taps on different doors add up toward the same hint threshold.
		/// </summary>
		public static int TapCounter = 0;
		public event EventHandler DoorOpened;
		private static bool _isAnimationRun = false;
        public UIPanel WallLayout;
        public UITexture BigLetter;
        public UITexture SmallLetter;
        /// <summary>
        /// Closed and open heights of the door in local space. The midpoint between them is the
        /// drag threshold for opening.
        /// </summary>
        public float MinYPosition;
        public float MaxYPosition;
		public static bool ListenTouchManipulations = true;
		public string DoorName;
		public int DefaultDepth;
		public UITexture HintHand;
		private Storyboard _doorAnimation;
		private string _letter;
		private Storyboard _hintAnimation;

		/// <summary>
		/// Clears the shared flag when this door is disabled, so a door disabled mid-animation does
		/// not leave every door ignoring drags and releases.
		/// </summary>
		private void OnDisable()
		{
			_isAnimationRun = false;
		}

		private void OnDoorOpened()
		{
			UnityEngine.Debug.Log("OnDoorOpened");

			if (DoorOpened != null)
			{
				DoorOpened(this, EventArgs.Empty);
			}
		}

        public void SetLetter(char letter)
        {
			_letter = letter.ToString();

			// Textures are looked up per door and per letter; for example, letter A loads
			// big_letters/<DoorName>/A.
			Texture texture = ResourcesWrapper.Load("Images/select_letter/big_letters/" + DoorName + "/" + _letter) as Texture;
			UnityEngine.Debug.Log(letter + " " + texture.width + " " + texture.height);
			BigLetter.mainTexture = texture;

			// The big letter is sized as the texture size divided by the graphic coefficient,
			// truncated to int: a 300x200 texture with coefficient 2 gives 150x100.
			float coefficient = GraphicCoefficient.GetCoefficient();
            BigLetter.width = (int)(texture.width / coefficient);
            BigLetter.height = (int)(texture.height / coefficient);

            SmallLetter.mainTexture = ResourcesWrapper.Load("Images/select_letter/small_letters/" + DoorName + "/" + _letter) as Texture;
        }

        public char GetLetter()
        {
            return _letter[0];
        }

        public bool IsClosed()
        {
            // Closed means within 0.1 units of MinYPosition, which absorbs small float differences
            // left by the closing animation.
            return Mathf.Abs(transform.localPosition.y - MinYPosition) < 0.1F;
        }

        private void ShowHint()
        {
			_isAnimationRun = true;

			if (_hintAnimation != null)
			{
				Destroy(_hintAnimation);
			}

			HintHand.gameObject.SetActive(true);
			_hintAnimation = gameObject.AddComponent<Storyboard>();

			// The hint waits 300 ms, then lifts the door from closed to halfway over one second.
			// On completion the hand is hidden and CloseDoor runs; CloseDoor's own completion
			// clears the shared flag, so input stays blocked through the whole hint.
			TimeSpan duration = TimeSpan.FromMilliseconds(1000);
			TimeSpan beginTime = TimeSpan.FromMilliseconds(300);
			var animation = new DoubleAnimation
			{
				BeginTime = beginTime,
				Duration = duration,
				From = MinYPosition,
				To = (MinYPosition + MaxYPosition) * 0.5F
			};

			animation.Tick += (y) =>
			{
				transform.localPosition = new Vector3(transform.localPosition.x, (float)y);
			};

			_hintAnimation.Children.Add(animation);
			_hintAnimation.Completed += delegate { HintHand.gameObject.SetActive(false); CloseDoor(); };
			_hintAnimation.Begin();
        }

        private void OnClick()
        {
			if (!ListenTouchManipulations)
			{
				return;
			}

			// Counting is not gated by the animation flag. Every third accepted tap resets the
			// counter and starts a hint: taps 1 and 2 do nothing, and tap 3 shows it.
			++TapCounter;

			if (TapCounter >= 3)
			{
				TapCounter = 0;
				ShowHint();
			}
        }

		private void OnDrag(Vector2 delta)
		{
			if (!ListenTouchManipulations || _isAnimationRun)
			{
				return;
			}

			Vector3 pos = transform.localPosition;
			float delatY = pos.y;
			float newY = delatY + delta.y;
			// The door cannot be dragged below its closed height. There is no upper clamp because
			// crossing the midpoint starts OpenDoor, which sets the flag so later drag calls
			// return early.
			if (newY < MinYPosition)
			{
				newY = MinYPosition;
			}

			if (newY > (MinYPosition + MaxYPosition) * 0.5)
			{
				OpenDoor(OnDoorOpened);
			}

			transform.localPosition = new Vector3(pos.x, newY);
		}

		private void OnPress(bool isDown)
		{
			if (!ListenTouchManipulations || _isAnimationRun)
			{
				return;
			}

			// Releasing the door while nothing is animating slides it back closed, so a drag that
			// stops short of the midpoint does not stay half open.
			if (!isDown)
			{
				CloseDoor();
			}
		}

		public void OpenDoor(Action callback)
		{
			_isAnimationRun = true;

			// The wall panel depth goes 10 above its default while the door opens. CloseDoor and
			// Init set it back.
			WallLayout.depth = DefaultDepth + 10;

			if (_doorAnimation != null)
			{
				Destroy(_doorAnimation);
			}

            _doorAnimation = gameObject.AddComponent<Storyboard>();

			Vector3 pos = transform.localPosition;
			float y = pos.y;
			// Duration is 5 ms per unit still to travel: with MaxYPosition 200 and the door at 50,
			// it lasts 750 ms.
			float delta = MaxYPosition - y;
			var animation = new DoubleAnimation
			{
				Duration = TimeSpan.FromMilliseconds(5F * delta),
				From = y,
				To = MaxYPosition
			};

			animation.Tick += (value) =>
			{
				transform.localPosition = new Vector3(transform.localPosition.x, (float)value);
			};

            _doorAnimation.Children.Add(animation);
			_doorAnimation.Completed += (sender, args) =>
			{
				UnityEngine.Debug.Log("OpenDoor.Completed " + callback);
                _isAnimationRun = false;
				Application.MediaPlayer.StopSound("effects/open_door");

                if (callback != null)
                {
                    callback();
                }
			};

            // Stopping the sound first restarts it from the beginning if it is already playing.
            Application.MediaPlayer.StopSound("effects/open_door");
            Application.MediaPlayer.PlaySound("effects/open_door", false);

			_doorAnimation.Begin();
        }

        public void CloseDoor()
        {
			_isAnimationRun = true;

			WallLayout.depth = DefaultDepth;

			if (_doorAnimation != null)
			{
				Destroy(_doorAnimation);
			}

            _doorAnimation = gameObject.AddComponent<Storyboard>();

			Vector3 pos = transform.localPosition;
            float y = pos.y;
            // Closing uses the same 5 ms per unit rule toward MinYPosition. A door already closed
            // gets a zero duration but still plays the sound.
            float delta = y - MinYPosition;
            var animation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(5F * delta),
                From = y,
                To = MinYPosition
            };

            animation.Tick += (value) =>
            {
                transform.localPosition = new Vector3(transform.localPosition.x, (float)value);
            };

            _doorAnimation.Children.Add(animation);
            _doorAnimation.Completed += (sender, args) =>
                {
					_isAnimationRun = false;
					Application.MediaPlayer.StopSound("effects/open_door");
                };

            _doorAnimation.Begin();

			Application.MediaPlayer.StopSound("effects/open_door");
			Application.MediaPlayer.PlaySound("effects/open_door", false);
        }

		/// <summary>
		/// Resets the door to closed with no hint shown. Any running animations are destroyed, so
		/// the shared lock their completion would clear is cleared here.
		/// </summary>
		public void Init()
		{
			_isAnimationRun = false;
			WallLayout.depth = DefaultDepth;
			SmallLetter.gameObject.SetActive(true);
			transform.localPosition = new Vector3(transform.localPosition.x, MinYPosition);
			HintHand.gameObject.SetActive(false);

			if (_doorAnimation != null)
			{
				Destroy(_doorAnimation);
			}

			if (_hintAnimation != null)
			{
				Destroy(_hintAnimation);
			}
		}
    }
}
