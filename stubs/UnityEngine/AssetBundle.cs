// Stands in for the Unity engine: AssetBundle; the stand-in cannot read the bundle format, so a bundle holds no assets.
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private AssetBundle() { }

        public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle(); }

        public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }

        public void Unload(bool unloadAllLoadedObjects) { _destroyed = true; }
    }
}
