using UnityEngine;

/// <summary>
/// Options for how a box collider is extended.
/// </summary>
public enum BoxColliderExtension
{
    None,
    Equally,
    FillCorner,
    EquallyAndFillCorner
}
