// Stand-in for the Unity engine (UnityEngine.Resources and AudioClip): loads the files of the
// Resources folder copied beside the program. A PNG gives a Texture2D sized from its header, a WAV
// an AudioClip whose length comes from its header; a missing file gives null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// The clip keeps only a name and a length, taken from the data size over the byte rate.
    /// Unity's AudioClip also carries its samples, channels and frequency.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        /// <summary>
        /// Stand-in only: the folder the paths are relative to.
        /// </summary>
        public static string RootPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static Object Load(string path)
        {
            Object loaded;
            if (_cache.TryGetValue(path, out loaded))
            {
                return loaded;
            }
            string file = Path.Combine(RootPath, path);
            if (File.Exists(file + ".png"))
            {
                loaded = LoadTexture(file + ".png", path);
            }
            else if (File.Exists(file + ".wav"))
            {
                loaded = LoadClip(file + ".wav", path);
            }
            _cache[path] = loaded;
            return loaded;
        }

        private static Texture2D LoadTexture(string file, string path)
        {
            byte[] header = new byte[24];
            using (var stream = File.OpenRead(file))
            {
                stream.ReadExactly(header, 0, header.Length);
            }
            // Only the width and height are read, from the PNG header, and no pixels are loaded.
            // Unity's loaded Texture2D holds the image itself.
            return new Texture2D(ReadBigEndian(header, 16), ReadBigEndian(header, 20)) { name = path };
        }

        private static int ReadBigEndian(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }

        private static AudioClip LoadClip(string file, string path)
        {
            byte[] data = File.ReadAllBytes(file);
            int byteRate = 0;
            int dataSize = 0;
            for (int offset = 12; offset + 8 <= data.Length;)
            {
                string chunk = System.Text.Encoding.ASCII.GetString(data, offset, 4);
                int size = BitConverter.ToInt32(data, offset + 4);
                if (chunk == "fmt ")
                {
                    byteRate = BitConverter.ToInt32(data, offset + 16);
                }
                else if (chunk == "data")
                {
                    dataSize = size;
                }
                offset += 8 + size + (size & 1);
            }
            return new AudioClip { name = path, length = byteRate > 0 ? (float)dataSize / byteRate : 0f };
        }

        internal static void ClearCache()
        {
            _cache.Clear();
        }
    }
}
