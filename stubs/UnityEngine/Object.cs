// Stands in for the Unity engine: Object, the base of engine objects (names, destroy, instantiate, find).
using System;
using System.Linq;

namespace UnityEngine
{
    public partial class Object
    {
        private static int _lastId;
        private readonly int _id = ++_lastId;
        private string _name = string.Empty;
        internal bool _destroyed;

        public string name
        {
            get
            {
                var c = this as Component;
                return c != null && !ReferenceEquals(c.gameObject, null) ? c.gameObject.name : _name;
            }
            set
            {
                var c = this as Component;
                if (c != null && !ReferenceEquals(c.gameObject, null)) c.gameObject.name = value;
                else _name = value;
            }
        }

        public int GetInstanceID() { return _id; }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
        public override int GetHashCode() { return _id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Queues the object for destruction after the current frame's updates, or t seconds later.</summary>
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        /// <summary>At once, as Unity's synchronous scene unload destroys the scene's objects.</summary>
        public static void DestroyImmediate(Object obj) { UnityHost.DestroyNow(obj); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) UnityHost.QueueDestroy(obj, Time.time + t);
        }

        /// <summary>Keeps the object's root through a Single scene load.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var c = target as Component;
            var go = c != null ? c.gameObject : target as GameObject;
            // Unlike Unity, which keeps only root objects and warns when given a child, this stub
            // marks the root of the target's hierarchy as kept.
            if (go != null) go.transform.root.gameObject._keptOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false, null, null); }
        /// <summary>The copy keeps its local position under the new parent.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, true, position, rotation);
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return UnityHost.LiveObjects(type, false).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType<T>(false); }
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object { return UnityHost.LiveObjects(typeof(T), includeInactive).Cast<T>().ToArray(); }
    }
}
