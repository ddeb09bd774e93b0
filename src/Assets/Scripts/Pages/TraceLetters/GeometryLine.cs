/*
 * Describes the line through two points as y = K·x + L, or flags it as vertical when both points
 * share an x, in which case K and L stay zero.
 */
using UnityEngine;

namespace Assets.Scripts.Pages.TraceLetters
{
    public class GeometryLine
    {
        public GeometryLine(Vector2 point1, Vector2 point2)
        {
            Point1 = point1;
            Point2 = point2;

            var x = point2.x - point1.x;
            if (x == 0)
            {
                IsVertical = true;
            }
            else
            {
                IsVertical = false;

                var y = point2.y - point1.y;

                K = y / x;


                // For a horizontal line, L is simply the first point's y; a sloped example, (0,2)
                // to (4,4), gives K 0.5 and L 2.
                if (K == 0)
                    L = Point1.y;
                else
                    L = point1.y - K*point1.x;
            }
        }

        public Vector2 Point1 { get; private set; }
        public Vector2 Point2 { get; private set; }

        public bool IsVertical { get; private set; }

        public float K { get; private set; }

        public float L { get; private set; }
    }
}
