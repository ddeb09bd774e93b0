// Stand-in for the Unity engine (UnityEngine.Input and Touch): one finger, put on the screen by the
// host through the stand-in-only TouchDown, TouchMove and TouchUp.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
            : this()
        {
            this.fingerId = fingerId;
            this.position = position;
            this.deltaPosition = deltaPosition;
            this.phase = phase;
        }

        public int fingerId { get; set; }

        /// <summary>
        /// Screen pixels, origin bottom-left.
        /// </summary>
        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// The touches of the current frame.
    /// </summary>
    public static class Input
    {
        private static readonly List<Touch> _touches = new List<Touch>();

        public static int touchCount
        {
            get { return _touches.Count; }
        }

        public static Touch[] touches
        {
            get { return _touches.ToArray(); }
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        /// <summary>Stand-in only: the finger goes down at the given screen point.</summary>
        public static void TouchDown(Vector2 position)
        {
            _touches.Clear();
            _touches.Add(new Touch(0, position, Vector2.zero, TouchPhase.Began));
        }

        /// <summary>Stand-in only: the finger moves to the given screen point.</summary>
        public static void TouchMove(Vector2 position)
        {
            if (_touches.Count == 0)
            {
                return;
            }
            Touch touch = _touches[0];
            Vector2 delta = touch.phase == TouchPhase.Moved ? touch.deltaPosition : Vector2.zero;
            TouchPhase phase = touch.phase == TouchPhase.Began ? TouchPhase.Began : TouchPhase.Moved;
            _touches[0] = new Touch(0, position, delta + (position - touch.position), phase);
        }

        /// <summary>Stand-in only: the finger leaves the screen.</summary>
        public static void TouchUp()
        {
            if (_touches.Count > 0)
            {
                Touch touch = _touches[0];
                _touches[0] = new Touch(0, touch.position, Vector2.zero, TouchPhase.Ended);
            }
        }

        internal static void EndFrame()
        {
            if (_touches.Count == 0)
            {
                return;
            }
            Touch touch = _touches[0];
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                _touches.Clear();
            }
            else
            {
                _touches[0] = new Touch(0, touch.position, Vector2.zero, TouchPhase.Stationary);
            }
        }

        internal static void Clear()
        {
            _touches.Clear();
        }
    }
}
