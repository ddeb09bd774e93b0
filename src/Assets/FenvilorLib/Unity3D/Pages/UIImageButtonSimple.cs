using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Pages
{
    /// <summary>
    /// Swaps a sprite between a normal and a pressed image while the object is held down. Clicks
    /// come from a separate UIButtonSimple.
    /// </summary>
    public class UIImageButtonSimple : MonoBehaviour
    {
        /// <summary>
        /// Sprite whose image is swapped; the object's own UISprite when left unset.
        /// </summary>
        public UISprite TargetUiSprite;

        public string NormalSpriteName { get; set; }

        public string PressedSpriteName { get; set; }

        private void Awake()
        {
            if (TargetUiSprite == null)
            {
                TargetUiSprite = GetComponent<UISprite>();
            }
        }

        private void OnPress(bool isPressed)
        {
            TargetUiSprite.spriteName = isPressed ? PressedSpriteName : NormalSpriteName;
        }
    }
}
