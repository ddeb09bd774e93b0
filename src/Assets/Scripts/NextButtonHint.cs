/*
 * Shows a hand hint over a Next button. Awake attaches a looping ten-second timer to the button
 * and adds a hidden hand texture as its child. Begin shows the button, mirrors, scales and tilts
 * the hand, then starts the timer. Each tick moves the hand from an offset to the button's origin
 * over one second and hides it when the animation completes. Stop halts the timer and the
 * animation and hides the hand. Begin must run before the first tick, because the offset depends
 * on the scale it sets.
 */
using System;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.ResourcesHelpers;
using Assets.FenvilorLib.Unity3D.Timer;
using UnityEngine;

namespace Assets.Scripts
{
    public class NextButtonHint : MonoBehaviour
    {
        public GameObject NextButton;
        public Texture HandTexture;
        public string HandTexturePath;

        private DispatcherTimer _hintTimer;
        private Storyboard _hintAnimation;
        private UITexture _handImage;

        private void Awake()
        {
            _hintTimer = NextButton.AddComponent<DispatcherTimer>();

            // The texture is loaded from HandTexturePath only when none was assigned; its width
            // and height are read right below, so one of the two must produce a texture.
            if (HandTexture == null)
            {
                HandTexture = ResourcesWrapper.Load(HandTexturePath, TextureFormat.RGBA32, FilterMode.Bilinear) as Texture;
            }

            _handImage = NGUITools.AddChild<UITexture>(NextButton);
            _handImage.mainTexture = HandTexture;
            _handImage.depth = 95;
            _handImage.height = HandTexture.height;
            _handImage.width = HandTexture.width;
            _handImage.pivot = UIWidget.Pivot.Left;
            _handImage.name = "Hint hand";
            _handImage.gameObject.SetActive(false);

            _hintTimer.Interval = TimeSpan.FromSeconds(10);
            _hintTimer.IsLooped = true;

            _hintTimer.Tick += (sender, args) => ShowHintAnimation();
        }

        private void ShowHintAnimation()
        {
            // Each tick replaces the previous Storyboard component, so they do not pile up.
            if (_hintAnimation != null)
            {
                Destroy(_hintAnimation);
            }
            _hintAnimation = NextButton.AddComponent<Storyboard>();
            _hintAnimation.Children.Clear();

            // Begin set localScale.x to -scaleCoeff; e.g. a 100x80 hand with scaleCoeff 0.5 starts
            // at (-50, -40) and slides to (0,0).
            var scaleCoeff = _handImage.transform.localScale.x;
            var startPosition = new Vector3(HandTexture.width, HandTexture.height)*scaleCoeff;
            _handImage.gameObject.transform.localPosition = startPosition;
            _handImage.gameObject.SetActive(true);

            var handAnimation = new Vector3Animation { From = startPosition, To = Vector3.zero, Duration = TimeSpan.FromMilliseconds(1000) };
            handAnimation.Tick += (object v) => _handImage.transform.localPosition = (Vector3)v;
            _hintAnimation.Children.Add(handAnimation);
            _hintAnimation.Completed += (sender, args) => RemoveHand();
            _hintAnimation.Begin();
        }

        public void Stop()
        {
            if (_hintTimer != null)
            {
                _hintTimer.Stop();
            }
            if (_hintAnimation != null)
            {
                _hintAnimation.Stop();
            }
            // The hand is hidden even if no animation was running, so Stop can be called at any
            // time after Awake.
            RemoveHand();
        }

        private void RemoveHand()
        {
            if (_handImage != null)
            {
                _handImage.gameObject.SetActive(false);
            }
        }

        public void Begin(float scaleCoeff)
        {
            NextButton.SetActive(true);
            _handImage.gameObject.SetActive(false);
            // Negative x mirrors the hand horizontally. The 45-degree tilt set here stays through
            // every animation, which changes only position.
            _handImage.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f)*scaleCoeff;
            _handImage.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 45.0f);
            if (_hintTimer != null)
            {
                _hintTimer.Begin();
            }
        }
    }
}
