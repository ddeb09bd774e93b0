using Assets.FenvilorLib.Unity3D.Services;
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
