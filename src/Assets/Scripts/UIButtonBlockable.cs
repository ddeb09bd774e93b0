/*
 * Makes a menu button that opens a target page when enabled and shows the full-version popup while
 * locked. Start looks up the PageBase on TargetPanel and sets the last-seen state to the opposite
 * of IsEnabled, so the first FixedUpdate always applies a sprite and a Click handler. After that,
 * FixedUpdate acts only when IsEnabled changes, swapping the sprite name and replacing whichever
 * handler is attached.
 */
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Pages;
using Flurry;
using UnityEngine;

namespace Assets.Scripts
{
    public class UIButtonBlockable : UIButtonSimple
    {
        public GameObject TargetPanel;

        public bool IsEnabled;
        private bool _lastEnableState;

        public string DisabledImage;
        public string EnabledImage;

        public PageBase CurrentPage;

        private PageBase _pageBase;

        protected void Start()
        {
            // This is inverted on purpose so that the state counts as changed on the first
            // FixedUpdate.
            _lastEnableState = !IsEnabled;

            _pageBase = TargetPanel.GetComponent(typeof(PageBase)) as PageBase;

            if (_pageBase == null)
            {
                Debug.LogError("Can not find page under this GameObject:" + TargetPanel);
            }
        }

        private void FixedUpdate()
        {
            if (_lastEnableState == IsEnabled)
            {
                return;
            }

            _lastEnableState = IsEnabled;

            var sprite = gameObject.GetComponent<UISprite>();

            if (IsEnabled)
            {
                sprite.spriteName = EnabledImage;
                // Both handlers are removed before one is added, which keeps exactly one handler
                // attached however many times the state flips.
                Click -= ShowFullVersionPopUp;
                Click -= NavigateToPage;
                Click += NavigateToPage;
            }
            else
            {
                sprite.spriteName = DisabledImage;
                Click -= ShowFullVersionPopUp;
                Click -= NavigateToPage;
                Click += ShowFullVersionPopUp;
            }
        }

        private void NavigateToPage(object sender, System.EventArgs e)
        {
            if (_pageBase == null) return;
            FlurryAgent.Instance.logEvent(string.Format("Select game menu: Go to {0}", _pageBase.name));
            Assets.FenvilorLib.Unity3D.Application.ApplicationBase.NavigationController.NavitageTo(_pageBase);
        }

        private void ShowFullVersionPopUp(object sender, System.EventArgs e)
        {
            var fullVersionHelper = new FullVersionHelper();
            fullVersionHelper.ShowPopUp(CurrentPage);
        }
    }
}
