/*
 * Debug display for an arc. Every fixed step it sizes a circle texture to Radius and puts it and a
 * center dot at Center. It places markers at the start angle, the end angle and their average, all
 * given in degrees. Ccw swaps which of the end markers goes where.
 */
using UnityEngine;

public class DebugCircle : MonoBehaviour
{
    public Vector2 Center = new Vector2(0.0f, 0.0f);
    public float Radius = 10.0f;
    public UITexture Circle;
    public UITexture Start, End, Middle, CenterDot;
    public int StartAngle, EndAngle;
    public bool Ccw;

    void Awake()
    {
    }

    void FixedUpdate()
    {
        Circle.transform.localPosition = Center;
        Circle.width = (int) (Radius*2);
        Circle.height = (int) (Radius*2);

        CenterDot.transform.localPosition = Center;
        // Degrees go to radians via /180*PI; e.g. StartAngle 90 with Radius 10 puts the point 10
        // units above Center.
        Vector2 startPos = (Center + new Vector2(Mathf.Cos(StartAngle / 180.0f * Mathf.PI), Mathf.Sin(StartAngle / 180.0f * Mathf.PI)) * Radius);
        Vector2 endpos = (Center + new Vector2(Mathf.Cos(EndAngle / 180.0f * Mathf.PI), Mathf.Sin(EndAngle / 180.0f * Mathf.PI)) * Radius);
        // The middle angle is the plain average of the two, e.g. 0 and 90 give 45.
        Vector2 middlepos = (Center + new Vector2(Mathf.Cos((EndAngle + StartAngle) / 2.0f / 180.0f * Mathf.PI), Mathf.Sin((EndAngle + StartAngle) / 2.0f / 180.0f * Mathf.PI)) * Radius);

        if (Ccw)
        {
            Start.transform.localPosition = startPos;
            End.transform.localPosition = endpos;
        }
        else
        {
            Start.transform.localPosition = endpos;
            End.transform.localPosition = startPos;
        }
        Middle.transform.localPosition = middlepos;

    }
}
