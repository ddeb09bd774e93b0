// Stand-in for NGUI's atlases (UIAtlas, UISpriteData, UIPanel, UIAnchor).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One sprite of an atlas: its name and size in pixels.
/// </summary>
public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}

/// <summary>
/// A named set of sprites sharing one material.
/// </summary>
public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();
    public Material spriteMaterial = new Material();

    public UISpriteData GetSprite(string name)
    {
        return spriteList.Find(s => s.name == name);
    }
}

/// <summary>
/// A group of widgets drawn together; a higher depth draws, and takes touches, above a lower one.
/// </summary>
public class UIPanel : MonoBehaviour
{
    public int depth;
}

/// <summary>
/// Keeps a widget at a side of the screen; the scene places widgets itself, so it only holds its
/// enabled flag.
/// </summary>
public class UIAnchor : MonoBehaviour
{
}
