/*
 * Draws a straight segment with one UI widget, even in edit mode. The widget is placed at Begin,
 * its width set to the segment length and its height to Thickness, then rotated about z toward
 * End. FixedUpdate compares the public fields with cached copies and redraws only when one of them
 * changed.
 */
using UnityEngine;

namespace Assets.Scripts
{
    [ExecuteInEditMode]
    public class Line : MonoBehaviour
    {
        public Vector2 Begin;
        public Vector2 End;
        public Color Color;
        public int Thickness;
        public int Depth;

        private Color _lastColor;
        private Vector2 _lastStart;
        private Vector2 _lastEnd;
        private int _lastThickness;
        private int _lastDepth;

        public UIWidget Widget;
        public UITexture Texture;

        private void Start()
        {
            // Makes the cached thickness differ from Thickness, so the first FixedUpdate redraws
            // even when every other field matches its cached default.
            _lastThickness = Thickness - 1;
        }

        private void FixedUpdate()
        {
            if (Begin != _lastStart || End != _lastEnd || Color != _lastColor || Thickness != _lastThickness || Depth != _lastDepth)
            {
                Redraw();
                _lastStart = Begin;
                _lastEnd = End;
                _lastColor = Color;
                _lastThickness = Thickness;
                _lastDepth = Depth;
            }
        }

        private void Redraw()
        {
            Texture.color = Color;
            // Vector3.Angle is unsigned (0 to 180), so it is negated for a downward line; e.g.
            // Begin (0,0), End (10,-10) gives 45, turned into -45.
            float angle = Vector3.Angle(End - Begin, Vector2.right);
            if (Begin.y > End.y)
            {
                angle = -angle;
            }
            float length = Vector2.Distance(End, Begin);
            Widget.transform.localPosition = Begin;
            Widget.height = Thickness;
            // Length is truncated to whole pixels, e.g. a distance of 14.14 gives width 14.
            Widget.width = (int) length;
            Widget.depth = Depth;
            Widget.gameObject.transform.localEulerAngles = new Vector3(0.0f, 0.0f, angle);
        }
    }
}
