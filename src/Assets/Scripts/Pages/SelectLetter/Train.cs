/*
 * Moves the train sprite between a default position, garages and off-screen points, and changes
 * its look by state and selected atlas. Each move goes through AnimateTrain, which keeps a single
 * Storyboard and plays a looped moving sound. It stops that sound before calling the caller's
 * callback. CurrentState both names the sprite and chooses the garage, so the state set last
 * decides where AnimateIntoGarage and AnimateAway go.
 */
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.ResourcesHelpers;
using Assets.FenvilorLib.Unity3D.Timer;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Pages.SelectLetter
{
	public class Train : MonoBehaviour {
		public List<UIAtlas> TrainAtlases = new List<UIAtlas>();
		public List<string> TrainAtlasesPath;
		public List<Vector3> GaragePositions = new List<Vector3>();
		private UISprite _trainSprite;
		private readonly Vector3 DefaultPosition = new Vector3(-8F, 120F, 0F);
		private Storyboard _trainAnimation;
		private DispatcherTimer _attachTimer;
        public int CurrentState = 1;

		public void Awake()
		{
			_trainSprite = gameObject.GetComponent<UISprite>();
		}

		public void SetSelectedTrain(int trainIndex)
		{
			// trainIndex is 1-based. The atlas texture is loaded from the matching path the first
			// time that atlas is used.
			if (TrainAtlases[trainIndex - 1].spriteMaterial.mainTexture == null)
			{
				TrainAtlases[trainIndex - 1].spriteMaterial.mainTexture = ResourcesWrapper.Load(TrainAtlasesPath[trainIndex - 1]) as Texture;
			}

			_trainSprite.atlas = TrainAtlases[trainIndex - 1];

			// Any move in progress is stopped and removed when the train atlas changes.
			if (_trainAnimation != null)
			{
				_trainAnimation.Stop();
				Destroy(_trainAnimation);
			}
		}

        private void AnimateTrain(Vector3 from, Vector3 to, TimeSpan duration, Action action)
        {
            // Replacing the previous Storyboard means a new move takes over from any move still
            // running.
            if (_trainAnimation != null)
            {
                Destroy(_trainAnimation);
            }

            _trainAnimation = gameObject.AddComponent<Storyboard>();

            var animation = new Vector3Animation
            {
                Duration = duration,
                From = from,
                To = to
            };

            animation.Tick += (position) =>
            {
                transform.localPosition = (Vector3)position;
            };

            _trainAnimation.Children.Add(animation);
            _trainAnimation.Completed += (sender, args) =>
            {
                Application.MediaPlayer.StopSound("effects/trainMoving");

                if (action != null)
                {
                    action();
                }
            };
            _trainAnimation.Begin();

            Application.MediaPlayer.PlayLoopedSound("effects/trainMoving", false);
        }

        public void AnimateIntoGarage(Action action)
        {
            Vector3 from = transform.localPosition;
            // The garage index pairs states by integer division: states 1 and 2 use garage 0, 3
            // and 4 use garage 1, and 5 and 6 use garage 2.
            Vector3 to = GaragePositions[(CurrentState-1)/2];
            TimeSpan duration = TimeSpan.FromSeconds(2);

            AnimateTrain(from, to, duration, action);
        }

		public void AttachOrDetachWagon(Action action)
		{
			Application.MediaPlayer.PlaySound("effects/Activity3_Attaching_Detaching", false);

			// Each call adds a new timer. After 2300 ms its tick runs the callback and destroys
			// that timer.
			_attachTimer = gameObject.AddComponent<DispatcherTimer>();

			_attachTimer.Interval = TimeSpan.FromMilliseconds(2300);
			_attachTimer.Tick += (sender, args) =>
			{
				if (action != null)
				{
					action();
				}

				Destroy((DispatcherTimer)sender);
			};

			_attachTimer.Begin();
		}

        public void AnimateOutGarage(Action action)
		{
			Vector3 from = transform.localPosition;
			// The target is 320 units from DefaultPosition on the side opposite the train: from
			// (-8, 420, 0) the offset is (0, 300, 0), so the train goes to (-8, -200, 0).
			Vector3 to = -(transform.localPosition - DefaultPosition).normalized * 320 + DefaultPosition;
            AnimateTrain(from, to, TimeSpan.FromSeconds(2), action);
        }

        public void AnimateAway(Action action)
        {
            Vector3 from = transform.localPosition;
            // Uses the same rule at 1800 units, measured from the current state's garage rather
            // than the train's position, so the direction does not depend on where the train is
            // now.
            Vector3 to = -(GaragePositions[(CurrentState - 1) / 2] - DefaultPosition).normalized * 1800 + DefaultPosition;
            TimeSpan duration = TimeSpan.FromSeconds(2);

            AnimateTrain(from, to, duration, action);
        }

        public void AnimateComeBack(Action action)
        {
            Vector3 from = transform.localPosition;
            Vector3 to = DefaultPosition;
            TimeSpan duration = TimeSpan.FromSeconds(2);

            AnimateTrain(from, to, duration, action);
        }

        public void SetState(int currentState)
        {
			CurrentState = currentState;
            // The sprite name is the state number itself, so state 3 uses sprite 3.
            _trainSprite.spriteName = currentState.ToString();
        }

		/// <summary>
		/// Resets to state 1 at the default position and cancels any move, with its looped sound,
		/// or attach timer still pending.
		/// </summary>
		public void Init()
		{
			SetState(1);
			transform.localPosition = DefaultPosition;

			if (_trainAnimation != null) Destroy(_trainAnimation);
			Application.MediaPlayer.StopSound("effects/trainMoving");
            if (_attachTimer != null) Destroy(_attachTimer);
		}
	}
}
