// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): settings kept in a text file, one
// "key<TAB>type<TAB>value" line each, whose path the host and the tests choose.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;
        private static string _filePath = "prefs.txt";

        /// <summary>
        /// Stand-in only: the file the settings are read from and saved to.
        /// </summary>
        public static string FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                _values = null;
            }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, object>();
                    if (File.Exists(_filePath))
                    {
                        foreach (var line in File.ReadAllLines(_filePath))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length == 3)
                            {
                                _values[parts[0]] = Parse(parts[1], parts[2]);
                            }
                        }
                    }
                }
                return _values;
            }
        }

        private static object Parse(string type, string text)
        {
            switch (type)
            {
                case "int":
                    return int.Parse(text, CultureInfo.InvariantCulture);
                case "float":
                    return float.Parse(text, CultureInfo.InvariantCulture);
                default:
                    return text.Replace("\\n", "\n").Replace("\\t", "\t");
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        /// <summary>
        /// Only this call writes the file. Unity also writes its preferences to disk when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            File.WriteAllLines(_filePath, Values.OrderBy(p => p.Key, System.StringComparer.Ordinal).Select(p => p.Key + "\t" + Format(p.Value)));
        }

        private static string Format(object value)
        {
            if (value is int)
            {
                return "int\t" + ((int)value).ToString(CultureInfo.InvariantCulture);
            }
            if (value is float)
            {
                return "float\t" + ((float)value).ToString("R", CultureInfo.InvariantCulture);
            }
            return "string\t" + ((string)value).Replace("\n", "\\n").Replace("\t", "\\t");
        }

        /// <summary>
        /// Stand-in only: every setting with its value, for the host's prefs command.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, object>> All
        {
            get { return Values.OrderBy(p => p.Key, System.StringComparer.Ordinal); }
        }
    }
}
