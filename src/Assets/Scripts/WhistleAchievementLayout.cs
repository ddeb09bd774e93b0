/*
 * Shows an achievement overlay in which the background fades in, the whistle then appears, and a
 * timer later runs the redirect. ShowLayout destroys any earlier timer and storyboard first, so
 * repeated calls do not leave old components on the object. Init hides both visuals.
 */
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Timer;
using UnityEngine;
using System;

namespace Assets.Scripts
{
    public class WhistleAchievementLayout : MonoBehaviour
    {
        public UITexture Whistle;
        public UISprite Background;

        private Storyboard _layoutAnimation;

        private DispatcherTimer _achivementTimer;

        public void Init()
        {
            Whistle.gameObject.SetActive(false);
            Background.gameObject.SetActive(false);
        }

        public void ShowLayout(TimeSpan dilayRedirectAction, Action onAnimationFinish, Action redirectAction)
        {
            if (_achivementTimer != null)
            {
                Destroy(_achivementTimer);
            }

            if (_layoutAnimation != null)
            {
                Destroy(_layoutAnimation);
            }

            _achivementTimer = gameObject.AddComponent<DispatcherTimer>();
            // The timer is created here but started only when the fade completes, so the delay
            // counts from that point.
            _achivementTimer.Interval = dilayRedirectAction;
            _achivementTimer.Tick +=
                (o, eventArgs) =>
                {
                    Whistle.gameObject.SetActive(false);
                    redirectAction.Invoke();
                };

            Whistle.gameObject.SetActive(false);
            Background.gameObject.SetActive(true);

            _layoutAnimation = gameObject.AddComponent<Storyboard>();

			var animation = new DoubleAnimation { To = 187f, Duration = TimeSpan.FromMilliseconds(1000)};
			
			animation.Tick += (value) =>
			 {
			     var alphaValue = (float) value;
			     // Animation values run up to 187 and are divided by 255 for alpha, so the fade
			     // ends at black with about 0.73 opacity.
			     Background.color = new Color(0,0,0,alphaValue/255F);
			 }; 

            _layoutAnimation.Children.Add(animation);

            _layoutAnimation.Completed +=
                (sender, args) =>
                {
                    // The whistle is shown first, then the caller is notified, then the redirect
                    // timer starts.
                    Whistle.gameObject.SetActive(true);
					onAnimationFinish.Invoke();
                    _achivementTimer.Begin();
                };
            _layoutAnimation.Begin();
        }
    }
}
