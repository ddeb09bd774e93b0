using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Layout
{
    /// <summary>
    /// Scale factors for fitting content of one size into another, keeping its proportions.
    /// </summary>
    public static class Stretch
    {
        public static Vector2 ScreenSize
        {
            get { return new Vector2(Screen.width, Screen.height); }
        }

        /// <summary>
        /// Scale at which source covers target completely; the overflow is cropped.
        /// </summary>
        public static float FindScaleCoefficientUniformToFill(Vector2 target, Vector2 source)
        {
            return Mathf.Max(target.x / source.x, target.y / source.y);
        }

        /// <summary>
        /// Scale at which source fits inside box whole, e.g. 0.5 for 200x100 in 100x100.
        /// </summary>
        public static float FindScaleCoefficientUniform(Vector2 box, Vector2 source)
        {
            return Mathf.Min(box.x / source.x, box.y / source.y);
        }
    }
}
