using System.Collections.Generic;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Input
{
    /// <summary>
    /// Reports the touches of the whole screen each frame while its object is active. Frames
    /// without touches are not reported.
    /// </summary>
    public class PointerManipulationReporter : MonoBehaviour
    {
        /// <summary>
        /// Gets every current touch; a finger that rests lists as Move.
        /// </summary>
        public event ManipulatedEventHandler Manipulated;

        private void Update()
        {
            var touchCount = UnityEngine.Input.touchCount;
            if (touchCount == 0 || Manipulated == null)
            {
                return;
            }

            var pointers = new List<Pointer>();
            for (var i = 0; i < touchCount; i++)
            {
                var touch = UnityEngine.Input.GetTouch(i);
                pointers.Add(new Pointer { Id = touch.fingerId, Position = touch.position, Action = GetAction(touch.phase) });
            }
            Manipulated(this, pointers);
        }

        private static PointerActionEnum GetAction(TouchPhase phase)
        {
            switch (phase)
            {
                case TouchPhase.Began:
                    return PointerActionEnum.Down;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    return PointerActionEnum.Up;
                default:
                    return PointerActionEnum.Move;
            }
        }
    }
}
