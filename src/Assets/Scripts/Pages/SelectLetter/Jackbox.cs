/*
 * Plays a jack-in-the-box sprite animation. ShowAnimation steps through frames 1 to 4 at 100 ms,
 * holds the last frame for 2 seconds, steps back down, then runs the callback and removes its
 * timer. _currentBox picks the AnimationsParameters entry and advances after each start, wrapping
 * to 0. _state, set by SetState, picks the atlas and sprite prefix within that entry.
 */
using Assets.FenvilorLib.Unity3D.Timer;
using System;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.StandardClassesExtended;
using UnityEngine;

namespace Assets.Scripts.Pages.SelectLetter
{
	public class Jackbox : MonoBehaviour {
		public List<JackboxAnimationParameters> AnimationsParameters = new List<JackboxAnimationParameters>();
		private int _currentBox;
		private int _state;
		private DispatcherTimer _jackboxAnimation;
		private UISprite _jackboxImage;

		private void Awake()
		{
			_jackboxImage = gameObject.GetComponent<UISprite>();
			// The list goes through Shuffle once here, before any call indexes it by _currentBox.
			AnimationsParameters.Shuffle();
		}

        public void ShowAnimation(Action action)
        {
			UnityEngine.Debug.Log("Jackbox.ShowAnimation");

			int spriteIndex = 1;
			int step = 1;

			JackboxAnimationParameters parameters = AnimationsParameters[_currentBox];
            _jackboxImage.atlas = parameters.GetAtlasByState(_state);
			string spritePrefix = parameters.GetSpritePrefix(_state);

			if (_jackboxAnimation != null)
			{
				Destroy(_jackboxAnimation);
			}

			_jackboxAnimation = gameObject.AddComponent<DispatcherTimer>();
			_jackboxAnimation.Interval = TimeSpan.FromMilliseconds(100);
			_jackboxAnimation.IsLooped = true;
            // Ticks show frames 1, 2, 3 and 4. After frame 4 the index hits 5, so the next tick
            // comes 2000 ms later with step -1 and shows 3, then 2, then 1. The index reaching 0
            // fires the callback.
            _jackboxAnimation.Tick += (sender, args) =>
			{
				_jackboxAnimation.Interval = TimeSpan.FromMilliseconds(100);
				_jackboxImage.spriteName = spritePrefix + spriteIndex;
				spriteIndex += step;
				if (spriteIndex > 4)
				{
					UnityEngine.Debug.Log("jackboxAnimation");
					_jackboxAnimation.Interval = TimeSpan.FromMilliseconds(2000);
					spriteIndex = 3;
					step = -1;
				}

				if (spriteIndex <= 0)
				{
					if (action != null)
					{
						action();
					}
					_jackboxAnimation.Stop();
					Destroy(_jackboxAnimation);
				}
			};
			_jackboxAnimation.Begin();

			Application.MediaPlayer.PlaySound("effects/Activity3_jackbox");

			// The box advances when the animation starts, so a later SetState reads the next
			// entry.
			++_currentBox;
			if (_currentBox >= AnimationsParameters.Count)
			{
				_currentBox = 0;
			}
		}

		public void StopAnimation()
		{
			UnityEngine.Debug.Log("Jackbox.StopAnimation");
			if (_jackboxAnimation != null)
			{
				_jackboxAnimation.Stop();
			}
		}

		public void SetState(int state)
		{
			_state = state;
			JackboxAnimationParameters parameters = AnimationsParameters[_currentBox];
			_jackboxImage.atlas = parameters.GetAtlasByState(_state);
			string spritePrefix = parameters.GetSpritePrefix(_state);
			_jackboxImage.spriteName = spritePrefix + 1;
		}
	}
}
