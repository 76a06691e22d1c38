// Stands in for the Unity engine: Resources and TextAsset, assets read from the host's resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Loads files under UnityHost.ResourcesFolder as TextAssets; a path names a file without its
    /// extension ("config" finds config.xml). Other asset kinds are not stored there, so loading
    /// them gives null.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, TextAsset> _loaded = new Dictionary<string, TextAsset>();

        public static Object Load(string path) { return Load<Object>(path); }

        public static T Load<T>(string path) where T : Object
        {
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset)) || UnityHost.ResourcesFolder == null) return null;
            var dir = Path.Combine(UnityHost.ResourcesFolder, Path.GetDirectoryName(path) ?? string.Empty);
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f) == name)
                .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
            return file == null ? null : (T)(Object)Asset(file);
        }

        public static Object[] LoadAll(string path) { return LoadAll<Object>(path); }

        /// <summary>Every file in the folder and its subfolders, or the one file the path names.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset)) || UnityHost.ResourcesFolder == null) return new T[0];
            var dir = Path.Combine(UnityHost.ResourcesFolder, path);
            if (!Directory.Exists(dir))
            {
                var single = Load<T>(path);
                return single == null ? new T[0] : new[] { single };
            }
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta"))
                .OrderBy(f => f, StringComparer.Ordinal).Select(f => (T)(Object)Asset(f)).ToArray();
        }

        private static TextAsset Asset(string file)
        {
            TextAsset asset;
            if (!_loaded.TryGetValue(file, out asset))
            {
                asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
                _loaded[file] = asset;
                UnityHost.Assets.Add(asset);
            }
            return asset;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var key in _loaded.Where(p => p.Value == assetToUnload).Select(p => p.Key).ToList()) _loaded.Remove(key);
            UnityHost.Assets.Remove(assetToUnload);
        }

        /// <summary>Forgets loaded assets, so later loads read the files again.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            foreach (var asset in _loaded.Values) UnityHost.Assets.Remove(asset);
            _loaded.Clear();
            return new AsyncOperation();
        }

        public static Object[] FindObjectsOfTypeAll(Type type) { return UnityHost.LiveObjects(type, true).ToArray(); }

        internal static void Reset() { _loaded.Clear(); }
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        internal TextAsset(byte[] bytes) { _bytes = bytes; }

        public byte[] bytes { get { return _bytes; } }

        /// <summary>The bytes as UTF-8 text, without a byte order mark.</summary>
        public string text
        {
            get
            {
                int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
            }
        }

        public override string ToString() { return text; }
    }
}
