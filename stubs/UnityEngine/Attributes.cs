// Stand-in for the Unity engine: the attributes and small types the scripts name.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Marks a private field as saved with its object, so that Instantiate copies it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    /// <summary>
    /// Named by the scripts only as an alias target.
    /// </summary>
    public static class Random
    {
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum TextureFormat
    {
        ARGB32,
        RGBA32
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }
}
