using UnityEngine;

/// <summary>
/// The four corners used for placement.
/// </summary>
public enum Position
{
    LeftTop,
    RightTop,
    LeftBottom,
    RightBottom
}
