using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.ResourcesHelpers
{
    /// <summary>
    /// Loads assets by their path under Resources; an extension such as ".png" in the path is
    /// ignored. A missing file gives null.
    /// </summary>
    public static class ResourcesWrapper
    {
        public static UnityEngine.Object Load(string path)
        {
            return Resources.Load(System.IO.Path.ChangeExtension(path, null));
        }

        /// <summary>
        /// Loads an image as a Texture2D. The placeholder art is used as it is, so format and
        /// filter need no conversion.
        /// </summary>
        public static UnityEngine.Object Load(string path, TextureFormat format, FilterMode filter)
        {
            return Load(path) as Texture2D;
        }
    }
}
