/*
 * Swaps a sprite between OnName and OffName whenever IsOn changes, checked on each fixed step.
 */
using UnityEngine;

namespace Assets.Scripts.Pages.SelectLetter
{
	public class Lamp : MonoBehaviour {
        public string OffName;
        public string OnName;
        public bool IsOn;
        
		private bool _lastIsOn;
		private UISprite _image;

		private void Awake()
		{
			// Starting with the opposite value forces the first FixedUpdate to apply the sprite.
			_lastIsOn = !IsOn;
			_image = gameObject.GetComponent<UISprite>();
		}

        private void FixedUpdate()
        {
            if (IsOn != _lastIsOn)
            {
                _lastIsOn = IsOn;
				_image.spriteName = IsOn ? OnName : OffName;
            }
        }
	}
}
