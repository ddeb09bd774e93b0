using System;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Pages
{
    /// <summary>
    /// Raises Click when NGUI reports a tap on the object; the object needs an enabled collider.
    /// </summary>
    public class UIButtonSimple : MonoBehaviour
    {
        public event EventHandler Click;

        private void OnClick()
        {
            // A button may be tapped before anything has subscribed.
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }
    }
}
