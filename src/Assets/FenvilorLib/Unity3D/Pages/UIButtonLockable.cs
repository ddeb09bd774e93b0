using System;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Pages
{
    /// <summary>
    /// A button that can sit behind a child lock: with UseChildLock a tap does nothing and Click
    /// fires only once the button has been held down for HoldSeconds, so a grown-up must act.
    /// Without it a tap raises Click.
    /// </summary>
    public class UIButtonLockable : MonoBehaviour
    {
        private const float HoldSeconds = 2f;
        private const float BannerSeconds = 3f;
        private const string BannerText = "Grown-ups: hold the button for 2 seconds";

        private bool _isPressed;
        private bool _firedThisPress;
        private float _pressStartTime;
        private UILabel _banner;
        private float _bannerHideTime;

        public bool UseChildLock { get; set; }

        /// <summary>
        /// With UseChildLock, a press released too early shows a banner telling the grown-up to
        /// hold the button.
        /// </summary>
        public bool ShowBanner { get; set; }

        public event EventHandler Click;

        private void OnClick()
        {
            if (!UseChildLock)
            {
                RaiseClick();
            }
        }

        private void OnPress(bool isPressed)
        {
            if (isPressed)
            {
                _isPressed = true;
                _firedThisPress = false;
                _pressStartTime = Time.time;
                return;
            }

            _isPressed = false;
            if (UseChildLock && ShowBanner && !_firedThisPress)
            {
                ShowHoldBanner();
            }
        }

        /// <summary>
        /// A press cut short by hiding the button must not fire when it is shown again.
        /// </summary>
        private void OnDisable()
        {
            _isPressed = false;
        }

        private void Update()
        {
            if (UseChildLock && _isPressed && !_firedThisPress && Time.time - _pressStartTime >= HoldSeconds)
            {
                _firedThisPress = true;
                RaiseClick();
            }

            if (_banner != null && _banner.gameObject.activeSelf && Time.time >= _bannerHideTime)
            {
                _banner.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The banner child is made on first use and reused afterwards.
        /// </summary>
        private void ShowHoldBanner()
        {
            if (_banner == null)
            {
                _banner = NGUITools.AddChild<UILabel>(gameObject);
                _banner.gameObject.name = "Banner";
                _banner.text = BannerText;
            }

            _banner.gameObject.SetActive(true);
            _bannerHideTime = Time.time + BannerSeconds;
        }

        private void RaiseClick()
        {
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }
    }
}
