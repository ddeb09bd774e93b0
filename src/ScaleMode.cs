using Assets.FenvilorLib.Unity3D.Utils.Extensions;
using UnityEngine;
using Assets.Scripts.Utils;

/// <summary>
/// Which size a fitted sprite is scaled against.
/// </summary>
public enum ScaleMode
{
    ScreenWidth,
    ScreenHeight,
    MinOfWidthAndHeight,
    MaxOfWidthAndHeight,
    BasedOnOtherWidgetKeepingRatio
}
