/*
 * Holds the geometry of one traced letter piece: an image position, a z index and a list of stroke
 * shapes. Circular arcs and straight segments both derive from the empty Manipulation type so one
 * list can hold either, and a segment turns its endpoints into a direction angle in degrees.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Pages.TraceLetters
{
    public class LetterPart
    {
        public LetterPart(Vector2 Vector2, int zIndex, List<Manipulation> manipulations)
        {
            ImagePosition = Vector2;
            ZIndex = zIndex;
            Manipulations = manipulations;
        }

        public Vector2 ImagePosition { get; set; }
        public int ZIndex { get; private set; }

        public List<Manipulation> Manipulations { get; private set; }
    }

    public class Manipulation
    {
    }

    internal class CircleLetterPart : Manipulation
    {
        public CircleLetterPart(Vector2 center, double radius, double startAngle, double endAngle, bool ccw)
        {
            Center = center;
            // Arguments arrive as doubles and are narrowed to float for storage.
            Radius = (float) radius;
            StartAngle = (float) startAngle;
            EndAngle = (float) endAngle;
            Ccw = ccw;
        }

        public Vector2 Center { get; set; }

        public float Radius { get; set; }

        public float StartAngle { get; private set; }

        public float EndAngle { get; private set; }

        public bool Ccw { get; private set; }
    }

    internal class LineLetterPart : Manipulation
    {
        private float _angle;

        public LineLetterPart(Vector2 start, Vector2 end)
        {
            Start = start;
            End = end;
        }

        public Vector2 Start { get; set; }

        public Vector2 End { get; set; }

        /// <summary>
        /// Deg
        /// </summary>
        public float Angle
        {
            get
            {
                // Only a positive angle stays cached; zero or negative results are recomputed on
                // every read.
                if (_angle <= 0)
                {
                    float a = End.x - Start.x;
                    float b = End.y - Start.y;
                    // Atan2 gives radians in -PI..PI, which are scaled to degrees; from (0,0) to
                    // (0,1) Atan2 gives PI/2, so 90.
                    _angle = (Mathf.Atan2(b, a)/Mathf.PI)*180;
                }
                return _angle;
            }
        }
    }
}
