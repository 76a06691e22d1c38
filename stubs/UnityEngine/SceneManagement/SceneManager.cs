// Stands in for the Unity engine: SceneManager; the stand-in has no scene files, so a loaded scene is empty until the host lays it (sceneLoaded).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    /// <summary>A scene by name; one loaded by build index has no name.</summary>
    public struct Scene
    {
        private static int _lastHandle;
        private readonly int _handle;

        internal Scene(string name, int buildIndex) : this() { this.name = name; this.buildIndex = buildIndex; _handle = ++_lastHandle; }

        public string name { get; private set; }
        public int buildIndex { get; private set; }
        public bool isLoaded { get { return SceneManager.Loaded.Contains(this); } }
    }

    /// <summary>
    /// Loading a scene adds an empty scene; a Single load first destroys the root objects not kept
    /// by DontDestroyOnLoad. The player starts in the scene of build index 0. The host lays a
    /// loaded scene's objects on sceneLoaded and takes them away on sceneUnloaded.
    /// </summary>
    public static class SceneManager
    {
        internal static readonly List<Scene> Loaded = new List<Scene>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        static SceneManager() { Reset(); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            Load(new Scene(sceneName, -1), mode);
            return new AsyncOperation();
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Load(new Scene(null, sceneBuildIndex), LoadSceneMode.Single);
        }

        private static void Load(Scene scene, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in UnityHost.GameObjects().Where(g => g.transform.parent == null && !g._keptOnLoad)) Object.Destroy(go);
                Loaded.Clear();
            }
            if (Loaded.Any(s => s.name == scene.name && s.buildIndex == scene.buildIndex)) return;
            Loaded.Add(scene);
            if (sceneLoaded != null) sceneLoaded(scene, mode);
        }

        public static bool UnloadScene(string sceneName)
        {
            var scene = GetSceneByName(sceneName);
            if (Loaded.RemoveAll(s => s.name == sceneName) == 0) return false;
            if (sceneUnloaded != null) sceneUnloaded(scene);
            return true;
        }

        public static Scene GetSceneByName(string name) { return Loaded.FirstOrDefault(s => s.name == name); }

        /// <summary>True when the scene is loaded; the active scene stays the first loaded one.</summary>
        public static bool SetActiveScene(Scene scene) { return scene.isLoaded; }

        public static Scene GetActiveScene() { return Loaded[0]; }

        internal static void Reset()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            Loaded.Clear();
            Loaded.Add(new Scene(null, 0));
        }
    }
}
