// Stands in for the Unity engine: the player loop, which the host drives frame by frame.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Runs frames as the engine's player loop does: pending Start, trigger messages, WaitForFixedUpdate coroutines,
    /// Update, animators, Invoke, coroutines, LateUpdate, UI layout rebuilds, OnGUI, WaitForEndOfFrame coroutines, then queued destroys.
    /// </summary>
    public static class UnityHost
    {
        internal sealed class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At, Rate;
        }

        private static readonly List<GameObject> _gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Object> Assets = new List<Object>();
        internal static readonly List<Collider> Colliders = new List<Collider>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> Invocations = new List<Invocation>();
        internal static Stopwatch Clock = Stopwatch.StartNew();

        /// <summary>Folder that Resources.Load reads from (files found by their path without extension).</summary>
        public static string ResourcesFolder { get; set; }

        /// <summary>Set by Application.Quit; Run stops when it is true.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Folder for Application.persistentDataPath; null for the default under the temp folder.</summary>
        public static string PersistentDataPath { get; set; }

        /// <summary>What Debug.isDebugBuild answers; false, as in a release player, unless the host sets it.</summary>
        public static bool DebugBuild { get; set; }

        /// <summary>
        /// Addresses the host sends elsewhere, as a device's proxy would: a web request (WWW,
        /// UnityWebRequest) whose URL starts with a key goes to its value followed by the rest of the URL.
        /// </summary>
        public static readonly Dictionary<string, string> Redirects = new Dictionary<string, string>();

        /// <summary>Game seconds per frame: 1 / Application.targetFrameRate, or 1/30 when that is not set.</summary>
        public static float FrameSeconds
        {
            get { return Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 30f; }
        }

        /// <summary>Runs one frame of FrameSeconds.</summary>
        public static void Step() { Step(FrameSeconds); }

        /// <summary>Runs one frame that advances game time by deltaSeconds (times Time.timeScale).</summary>
        public static void Step(float deltaSeconds)
        {
            Time.Advance(deltaSeconds);
            Input.NextFrame();
            foreach (var mb in _pendingStart.ToList())
            {
                if (mb._destroyed) _pendingStart.Remove(mb);
                if (mb._destroyed || mb._started || !mb.isActiveAndEnabled) continue;
                _pendingStart.Remove(mb);
                mb._started = true;
                mb._startQueued = false;
                Messages.Call(mb, "Start");
            }
            Physics.SendTriggerMessages();
            ResumeCoroutines(Coroutine.Phase.Fixed);
            CallAll("Update");
            Animator.StepAll(Time.deltaTime);
            foreach (var inv in Invocations.ToList())
            {
                if (inv.At > Time.time || !Invocations.Contains(inv)) continue;
                if (inv.Rate > 0f) inv.At += inv.Rate;
                else Invocations.Remove(inv);
                if (inv.Owner._destroyed) { Invocations.Remove(inv); continue; }
                if (!Messages.Call(inv.Owner, inv.Method))
                {
                    Debug.LogError("Trying to Invoke method: " + inv.Owner.GetType().Name + "." + inv.Method + " couldn't be called.");
                    Invocations.Remove(inv);
                }
            }
            ResumeCoroutines(Coroutine.Phase.Update);
            CallAll("LateUpdate");
            UI.CanvasUpdateRegistry.PerformUpdate();
            GUI.BeginFrame();
            CallAll("OnGUI");
            ResumeCoroutines(Coroutine.Phase.EndOfFrame);
            foreach (var entry in _destroyQueue.ToList())
            {
                if (entry.Value > Time.time) continue;
                _destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
        }

        /// <summary>
        /// Runs frames until Application.Quit is called or maxFrames have run; with realTime each
        /// frame also waits until FrameSeconds of wall-clock time have passed. Returns the frames run.
        /// </summary>
        public static int Run(int maxFrames = int.MaxValue, bool realTime = false)
        {
            var watch = Stopwatch.StartNew();
            double due = 0;
            int frames = 0;
            while (frames < maxFrames && !QuitRequested)
            {
                float seconds = FrameSeconds;
                Step(seconds);
                frames++;
                due += seconds * 1000.0;
                int wait = (int)(due - watch.Elapsed.TotalMilliseconds);
                if (realTime && wait > 0) Thread.Sleep(wait);
            }
            return frames;
        }

        /// <summary>A tester's tap on a key: Input.GetKeyDown answers it the next frame, GetKeyUp the frame after.</summary>
        public static void PressKey(KeyCode key) { Input.Press(key); }

        /// <summary>The tester's fingers on the screen from the next frame on (fingerId by place), until the next call; none lifts them.</summary>
        public static void TouchScreen(params Vector2[] fingers) { Input.Hold(fingers); }

        /// <summary>The mouse at a screen position from the next frame on, holding these buttons (none: released).</summary>
        public static void Mouse(Vector3 position, params int[] heldButtons) { Input.MoveMouse(position, heldButtons); }

        /// <summary>A click on the IMGUI button or toggle with this label, answered the frame it is drawn.</summary>
        public static void ClickGUI(string label) { GUI.Click(label); }

        /// <summary>Text typed into the IMGUI text field drawn after this label, answered the frame it is drawn.</summary>
        public static void TypeGUI(string label, string text) { GUI.Type(label, text); }

        /// <summary>Drops every object, coroutine and setting, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in _gameObjects) { go._destroyed = true; foreach (var c in go._components) c._destroyed = true; }
            foreach (var a in Assets) a._destroyed = true;
            _gameObjects.Clear();
            _behaviours.Clear();
            _pendingStart.Clear();
            _destroyQueue.Clear();
            Assets.Clear();
            Colliders.Clear();
            Coroutines.Clear();
            Invocations.Clear();
            Clock = Stopwatch.StartNew();
            ResourcesFolder = null;
            PersistentDataPath = null;
            QuitRequested = false;
            DebugBuild = false;
            Redirects.Clear();
            Time.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            SceneManagement.SceneManager.Reset();
            UI.CanvasUpdateRegistry.Reset();
            Animator.Reset();
            Physics.Reset();
            Input.Reset();
            GUI.Reset();
            Random.InitState(Environment.TickCount);
        }

        private static void CallAll(string message)
        {
            foreach (var mb in _behaviours.ToList())
                if (!mb._destroyed && mb._started && mb.isActiveAndEnabled) Messages.Call(mb, message);
        }

        private static void ResumeCoroutines(Coroutine.Phase phase)
        {
            foreach (var c in Coroutines.ToList())
            {
                if (!c.Done && c.Owner._destroyed) c.Done = true;
                if (!c.Done && c.WaitPhase == phase && c.Ready) c.Step();
            }
            Coroutines.RemoveAll(c => c.Done);
        }

        internal static void Register(GameObject go) { _gameObjects.Add(go); }

        /// <summary>Takes a prefab asset's objects out of the scene: no messages, not found by Find.</summary>
        internal static void Unregister(GameObject go)
        {
            _gameObjects.Remove(go);
            foreach (var mb in go._components.OfType<MonoBehaviour>()) _behaviours.Remove(mb);
            foreach (var collider in go._components.OfType<Collider>()) Colliders.Remove(collider);
            foreach (Transform child in go.transform) Unregister(child.gameObject);
        }

        internal static void RegisterComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null) _behaviours.Add(mb);
            if (c is Collider) Colliders.Add((Collider)c);
        }

        internal static IEnumerable<GameObject> GameObjects() { return _gameObjects.Where(go => !go._destroyed).ToList(); }

        /// <summary>Live objects of a type: game objects and their components (active ones unless asked), then assets.</summary>
        internal static IEnumerable<Object> LiveObjects(Type type, bool includeInactive)
        {
            foreach (var go in GameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go._components.Where(type.IsInstanceOfType).ToList()) yield return c;
            }
            foreach (var a in Assets.Where(type.IsInstanceOfType).ToList()) yield return a;
        }

        /// <summary>Awake the first time the component's object is active, then OnEnable if enabled.</summary>
        internal static void Activate(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            if (!mb._awoken)
            {
                mb._awoken = true;
                Messages.Call(mb, "Awake");
                if (mb._destroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb.enabled) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            Messages.Call(mb, "OnEnable");
            if (mb._started || mb._startQueued) return;
            mb._startQueued = true;
            _pendingStart.Add(mb);
        }

        /// <summary>Sends activation or deactivation to the object and its children that follow it; a deactivated Animator goes back to its states' start.</summary>
        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            foreach (var c in go._components.ToList())
            {
                if (go._destroyed || (active && !go.activeInHierarchy)) return;
                var mb = c as MonoBehaviour;
                if (active) Activate(c);
                else if (c is Animator) ((Animator)c).Rebind();
                else if (mb != null && mb._awoken)
                {
                    if (mb.enabled) Messages.Call(mb, "OnDisable");
                    foreach (var co in Coroutines.Where(co => co.Owner == mb)) co.Done = true;
                }
            }
            foreach (Transform child in go.transform)
                if (child.gameObject._activeSelf && !child.gameObject._destroyed) HierarchyActiveChanged(child.gameObject, active);
        }

        internal static void QueueDestroy(Object obj, float at) { _destroyQueue.Add(new KeyValuePair<Object, float>(obj, at)); }

        /// <summary>OnDisable where enabled, then OnDestroy for components that were awoken, children included.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed) return;
            var go = obj as GameObject;
            var c = obj as Component;
            if (go != null)
            {
                if (go.activeInHierarchy) HierarchyActiveChanged(go, false);
                var parent = go.transform.parent;
                Teardown(go);
                if (parent != null) parent._children.RemoveAll(t => ReferenceEquals(t, go.transform));
            }
            else if (c is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
            }
            else if (c != null)
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb._awoken && mb.enabled && c.gameObject.activeInHierarchy) Messages.Call(mb, "OnDisable");
                Finish(c);
                c.gameObject._components.RemoveAll(x => ReferenceEquals(x, c));
            }
            else
            {
                Assets.Remove(obj);
                obj._destroyed = true;
            }
        }

        private static void Teardown(GameObject go)
        {
            foreach (Transform child in go.transform) Teardown(child.gameObject);
            foreach (var c in go._components.ToList()) Finish(c);
            _gameObjects.Remove(go);
            go._destroyed = true;
        }

        private static void Finish(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb._awoken) Messages.Call(mb, "OnDestroy");
                foreach (var co in Coroutines.Where(co => co.Owner == mb)) co.Done = true;
                Invocations.RemoveAll(i => i.Owner == mb);
                _behaviours.Remove(mb);
            }
            if (c is Collider) Colliders.Remove((Collider)c);
            c._destroyed = true;
        }
    }
}
