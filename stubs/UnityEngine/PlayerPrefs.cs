// Stands in for the Unity engine: PlayerPrefs, kept in memory for the life of the process.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return _values.ContainsKey(key); }
        public static void DeleteKey(string key) { _values.Remove(key); }
        internal static void DeleteAll() { _values.Clear(); }
        public static void Save() { }

        public static void SetInt(string key, int value) { _values[key] = value; }
        public static void SetFloat(string key, float value) { _values[key] = value; }
        public static void SetString(string key, string value) { _values[key] = value; }

        /// <summary>A key that is missing or holds another kind of value gives the default.</summary>
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            return _values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }
    }
}
