using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.LocalStorage
{
    /// <summary>
    /// Keeps settings in PlayerPrefs, each under its name plus "Value". bool and int are stored
    /// as ints, float as a float, char and string as strings.
    /// </summary>
    public class OptionsProviderBase
    {
        private const string KeySuffix = "Value";

        /// <summary>
        /// The saved value, of the same type as defaultValue (bool, int, float, char or
        /// string); defaultValue itself when nothing is saved under the name.
        /// </summary>
        public object GetValueOrDefault(string name, object defaultValue)
        {
            var key = name + KeySuffix;
            if (!PlayerPrefs.HasKey(key))
            {
                return defaultValue;
            }
            if (defaultValue is bool)
            {
                return PlayerPrefs.GetInt(key) != 0;
            }
            if (defaultValue is int)
            {
                return PlayerPrefs.GetInt(key);
            }
            if (defaultValue is float)
            {
                return PlayerPrefs.GetFloat(key);
            }
            if (defaultValue is char)
            {
                return PlayerPrefs.GetString(key)[0];
            }
            return PlayerPrefs.GetString(key);
        }

        /// <summary>
        /// Stores a bool, int, float, char or string and writes PlayerPrefs to disk.
        /// </summary>
        public void Save(string name, object value)
        {
            var key = name + KeySuffix;
            if (value is bool)
            {
                PlayerPrefs.SetInt(key, (bool)value ? 1 : 0);
            }
            else if (value is int)
            {
                PlayerPrefs.SetInt(key, (int)value);
            }
            else if (value is float)
            {
                PlayerPrefs.SetFloat(key, (float)value);
            }
            else
            {
                PlayerPrefs.SetString(key, value.ToString());
            }
            PlayerPrefs.Save();
        }
    }
}
