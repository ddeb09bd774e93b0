// Stand-in for the Unity engine (Texture, Texture2D, Material): sizes and names, no pixels.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }

        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Keeps only the size. Unity's constructor also allocates pixel storage in a default
        /// format.
        /// </summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>
    /// Shader properties set by the scripts; nothing is drawn.
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public Texture mainTexture { get; set; }

        public void SetColor(string propertyName, Color color)
        {
            _properties[propertyName] = color;
        }

        public Color GetColor(string propertyName)
        {
            object value;
            return _properties.TryGetValue(propertyName, out value) ? (Color)value : Color.white;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            _properties[propertyName] = texture;
            if (propertyName == "_MainTex")
            {
                mainTexture = texture;
            }
        }
    }
}
