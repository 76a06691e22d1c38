// Stands in for the Unity engine: PlayerPrefs, kept in a file of Application.persistentDataPath from one run to the next.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each change is written through to PlayerPrefs.txt, one "kind key value" line a key
    /// (kind i, f or s; key and value escaped); the file is read on first use.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;

        private static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, object>();
                if (!System.IO.File.Exists(File)) return _values;
                foreach (var parts in System.IO.File.ReadAllLines(File).Select(l => l.Split(' ')).Where(p => p.Length == 3))
                {
                    string value = Uri.UnescapeDataString(parts[2]);
                    _values[Uri.UnescapeDataString(parts[1])] = parts[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
                        : parts[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
                }
                return _values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Write(); }
        public static void Save() { Write(); }

        public static void SetInt(string key, int value) { Values[key] = value; Write(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Write(); }
        public static void SetString(string key, string value) { Values[key] = value; Write(); }

        /// <summary>A key that is missing or holds another kind of value gives the default.</summary>
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        private static void Write()
        {
            System.IO.File.WriteAllLines(File, Values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + " "
                + Uri.EscapeDataString(p.Key) + " " + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }

        /// <summary>Forgets what was read, so that the next use reads the file of the current persistentDataPath.</summary>
        internal static void Reset() { _values = null; }
    }
}
