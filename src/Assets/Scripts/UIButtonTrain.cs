/*
 * Drives a train selection button that navigates to TargetPage when enabled and plays a blocked
 * sound when locked. Awake caches the UISprite, Start sets the last state to the opposite of
 * IsEnabled, and FixedUpdate swaps the sprite and the Click handler whenever IsEnabled changes.
 * StartUnlockAnimation sets IsEnabled and grows a copy of the enabled image over the button, so
 * the next FixedUpdate also rewires Click to navigation.
 */
using System;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Pages;
using Flurry;
using UnityEngine;

namespace Assets.Scripts
{
    public class UIButtonTrain : MonoBehaviour
    {
        public string DisabledImage;
        public string EnabledImage;

        public string DisabledSound;

        public PageBase TargetPage;

        private bool _lastEnableState;
        private UISprite _uiSprite;

        public event EventHandler Click;

        protected void OnClick()
        {
            Click(this, EventArgs.Empty);
        }

        private void Awake()
        {
            _uiSprite = gameObject.GetComponent(typeof(UISprite)) as UISprite;
        }

        private void Start()
        {
            _lastEnableState = !IsEnabled;
        }

        private void FixedUpdate()
        {
            if (_lastEnableState == IsEnabled)
            {
                return;
            }

            _lastEnableState = IsEnabled;

            if (IsEnabled)
            {
                _uiSprite.spriteName = EnabledImage;
                // Both handlers are removed first so that exactly one stays subscribed after each
                // state change.
                Click -= PlayBlockedSound;
                Click -= NavigateToPage;
                Click += NavigateToPage;
            }
            else
            {
                _uiSprite.spriteName = DisabledImage;
                Click -= PlayBlockedSound;
                Click -= NavigateToPage;
                Click += PlayBlockedSound;
            }
        }

        public void StartUnlockAnimation()
        {
            // Lowers the button sprite's depth for the animation; the Completed handler later sets
            // it to 2.
            _uiSprite.depth = -1;

            IsEnabled = true;

            var animatedSprite = NGUITools.AddChild<UISprite>(gameObject);
            animatedSprite.atlas = _uiSprite.atlas;
            animatedSprite.spriteName = EnabledImage;
            animatedSprite.width = _uiSprite.width;
            animatedSprite.height = _uiSprite.height;

            Storyboard storyboard = gameObject.AddComponent<Storyboard>();

            // The value ends at 1 after a 100 ms delay followed by a 2300 ms run.
            var animation = new DoubleAnimation()
            {
                BeginTime = TimeSpan.FromMilliseconds(100),
                Duration = TimeSpan.FromMilliseconds(2300),
                To = 1
            };

            // The transform is captured once, so each Tick only writes localScale, uniformly on
            // all three axes; for example, 0.5 gives a scale of (0.5, 0.5, 0.5).
            var animatedSpriteTransform = animatedSprite.transform;
            animation.Tick += value =>
            {
                animatedSpriteTransform.localScale = Vector3.one * (float) value;
            };

            storyboard.Children.Add(animation);
            storyboard.Completed +=
                (sender, args) =>
                {
                    // On completion the button sprite returns to depth 2, and the temporary child
                    // sprite and the storyboard are destroyed, leaving only the real sprite.
                    _uiSprite.depth = 2;
                    _uiSprite.CreatePanel();
                    Destroy(animatedSprite.gameObject);
                    Destroy(storyboard);
                };

            storyboard.Begin();
        }

        private void PlayBlockedSound(object sender, System.EventArgs e)
        {
            FlurryAgent.Instance.logEvent(String.Format("Train menu: Tap on locked train {0}", name));
            Application.MediaPlayer.PlaySound(DisabledSound);
        }

        private void NavigateToPage(object sender, System.EventArgs e)
        {
            FlurryAgent.Instance.logEvent(String.Format("Train menu: Switch on train {0}", name));
            // Records Number in AppOptions.MenuSelectedTrain before navigating to TargetPage.
            Application.AppOptions.MenuSelectedTrain = Number;
            Assets.FenvilorLib.Unity3D.Application.ApplicationBase.NavigationController.NavitageTo(TargetPage);
        }

        public bool IsEnabled;
        public int Number;
    }
}
