// Stands in for the Unity engine: Resources and TextAsset, assets read from the host's resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Loads files under UnityHost.ResourcesFolder; a path names a file without its extension
    /// ("config" finds config.xml). A GameObject, or a component of its root, comes from the prefab
    /// file `<path>.prefab` (see PrefabFile); other files are TextAssets. Art is not stored there:
    /// a sprite, texture, material, sound, font, mesh or clip loads as a blank placeholder named
    /// after the path (a texture with the image of a placeholder PNG or JPEG file there). A blank
    /// sound file (.wav, .ogg, .mp3) is an AudioClip where the path names it.
    /// </summary>
    public static class Resources
    {
        private const string PrefabExtension = ".prefab";
        private const string ClipExtension = ".anim";
        private static readonly string[] SoundExtensions = { ".wav", ".ogg", ".mp3" };
        private static readonly Dictionary<string, TextAsset> _loaded = new Dictionary<string, TextAsset>();
        private static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, Object> _placeholders = new Dictionary<string, Object>();

        /// <summary>The prefab where the path names one, else the sound or text asset.</summary>
        public static Object Load(string path)
        {
            return (Object)Load<GameObject>(path) ?? Load<Object>(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            if (UnityHost.ResourcesFolder == null) return null;
            if (typeof(T) == typeof(GameObject) || typeof(Component).IsAssignableFrom(typeof(T)))
            {
                var prefab = Prefab(path);
                return prefab == null || typeof(T) == typeof(GameObject) ? prefab as T : prefab.GetComponent<T>();
            }
            if (typeof(T) == typeof(Object) || typeof(T) == typeof(TextAsset))
            {
                var file = Files(path).FirstOrDefault(f => !f.EndsWith(PrefabExtension));
                if (file != null && SoundExtensions.Contains(Path.GetExtension(file)))
                {
                    return typeof(T) == typeof(Object) ? (T)Placeholder(path, typeof(AudioClip)) : null;
                }
                return file == null ? null : (T)(Object)Asset(file);
            }
            return (T)Placeholder(path, typeof(T));
        }

        private static IEnumerable<string> Files(string path)
        {
            var dir = Path.Combine(UnityHost.ResourcesFolder, Path.GetDirectoryName(path) ?? string.Empty);
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return new string[0];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f) == name)
                .OrderBy(f => f, StringComparer.Ordinal);
        }

        private static GameObject Prefab(string path)
        {
            GameObject prefab;
            if (_prefabs.TryGetValue(path, out prefab)) return prefab;
            var file = Files(path).FirstOrDefault(f => f.EndsWith(PrefabExtension));
            return file == null ? null : PrefabFile.Read(file, path, (p, go) => _prefabs[p] = go);
        }

        /// <summary>A blank asset of the art type, one per path; a texture has the image of a PNG or JPEG file at the path.</summary>
        internal static Object Placeholder(string path, Type type)
        {
            Object asset;
            string key = type.FullName + ":" + path;
            if (!_placeholders.TryGetValue(key, out asset))
            {
                var image = type.IsAssignableFrom(typeof(Texture2D)) ? Files(path).FirstOrDefault(f => f.EndsWith(".png") || f.EndsWith(".jpg")) : null;
                asset = image != null ? Texture2D.FromImage(File.ReadAllBytes(image)) : (Object)Activator.CreateInstance(type, true);
                asset.name = Path.GetFileName(path);
                _placeholders[key] = asset;
            }
            return asset;
        }

        public static Object[] LoadAll(string path) { return LoadAll<Object>(path); }

        /// <summary>Every file in the folder and its subfolders, or the one file the path names: prefabs, clips (a blank `.anim` file is a placeholder clip named after it) and text assets of the type asked.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            if (UnityHost.ResourcesFolder == null) return new T[0];
            var dir = Path.Combine(UnityHost.ResourcesFolder, path);
            if (!Directory.Exists(dir))
            {
                var single = Load<T>(path);
                return single == null ? new T[0] : new[] { single };
            }
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta"))
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => f.EndsWith(PrefabExtension)
                    ? Load<GameObject>(Path.GetRelativePath(UnityHost.ResourcesFolder, f.Substring(0, f.Length - PrefabExtension.Length)).Replace('\\', '/'))
                    : f.EndsWith(ClipExtension) ? Placeholder(Path.GetRelativePath(UnityHost.ResourcesFolder, f.Substring(0, f.Length - ClipExtension.Length)), typeof(AnimationClip))
                    : (Object)Asset(f))
                .OfType<T>().ToArray();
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

        internal static void Reset()
        {
            _loaded.Clear();
            _prefabs.Clear();
            _placeholders.Clear();
        }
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
