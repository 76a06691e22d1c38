// Stands in for the Unity engine: how Instantiate copies an object with its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies a GameObject with its children and components, or a single asset. Fields are copied
    /// as the engine serializes them (public or [SerializeField], not [NonSerialized]; for the
    /// stand-in's own types every field), and references into the copied hierarchy point at the copies.
    /// </summary>
    internal static class Cloner
    {
        private static readonly Type[] EngineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(GameObject) };

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var component = original as Component;
            var sourceGo = component != null ? component.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            if (sourceGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) UnityHost.Assets.Add(copy);
                return copy;
            }
            var root = Build(sourceGo, map);
            root.name = sourceGo.name + "(Clone)";
            foreach (var pair in map.ToList()) CopyFields(pair.Key, pair.Value, map);
            var t = root.transform;
            if (parent != null) t.SetParent(parent, worldPositionStays);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            root._activeSelf = sourceGo._activeSelf;
            if (root.activeInHierarchy) UnityHost.HierarchyActiveChanged(root, true);
            return component != null ? map[component] : root;
        }

        /// <summary>The copied hierarchy, inactive at its root and without messages yet.</summary>
        private static GameObject Build(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer, isStatic = source.isStatic };
            go._activeSelf = false;
            map[source] = go;
            foreach (var c in source._components)
            {
                var copy = c is Transform && c.GetType() == typeof(Transform) ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!ReferenceEquals(copy, go.transform)) go.Attach(copy);
                map[c] = copy;
                var b = c as Behaviour;
                if (b != null) ((Behaviour)copy).SetEnabledSilently(b.enabled);
                var st = c as Transform;
                if (st != null)
                {
                    go.transform.localPosition = st.localPosition;
                    go.transform.localRotation = st.localRotation;
                    go.transform.localScale = st.localScale;
                }
            }
            foreach (Transform child in source.transform)
            {
                var childCopy = Build(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
                childCopy._activeSelf = child.gameObject._activeSelf;
            }
            return go;
        }

        private static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && !EngineBases.Contains(t) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && (IsEngineType(t) || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))))
                        yield return f;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in SerializedFields(source.GetType()))
            {
                object value;
                if (TryCopy(f.GetValue(source), f.FieldType, map, depth, IsEngineType(f.DeclaringType), out value))
                    f.SetValue(target, value);
            }
        }

        private static bool TryCopy(object value, Type declared, Dictionary<Object, Object> map, int depth, bool engineOwned, out object result)
        {
            result = value;
            var obj = value as Object;
            // A null field stays null in the copy, whereas Unity's serializer gives a null field
            // of a [Serializable] class a new instance.
            if (value == null || value is string || declared.IsPrimitive || declared.IsEnum) return true;
            if (obj != null)
            {
                Object copy;
                if (map.TryGetValue(obj, out copy)) result = copy;
                return true;
            }
            var type = value.GetType();
            // From depth 8 of nested reference objects, the copy keeps the original's object
            // instead of copying it; Unity's serializer never shares such objects and instead
            // drops data past its own depth limit.
            if (type.IsValueType || depth > 7) return true;
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item;
                    if (TryCopy(array.GetValue(i), type.GetElementType(), map, depth + 1, engineOwned, out item)) copy.SetValue(item, i);
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                var itemType = type.GetGenericArguments()[0];
                foreach (var each in (IList)value)
                {
                    object item;
                    copy.Add(TryCopy(each, itemType, map, depth + 1, engineOwned, out item) ? item : null);
                }
                result = copy;
                return true;
            }
            var dictionary = value as IDictionary;
            // Unity does not serialize dictionaries, so a copy made there would not carry these
            // entries; this stub copies any dictionary type from outside the core library, copying
            // each value that TryCopy accepts and sharing the rest.
            if (dictionary != null && type.Assembly != typeof(object).Assembly)
            {
                // A prefab's keyed collection (PrefabFile reads them): each value copied, else shared.
                var copy = (IDictionary)Activator.CreateInstance(type, true);
                foreach (DictionaryEntry each in dictionary)
                {
                    object item;
                    copy[each.Key] = each.Value != null && TryCopy(each.Value, each.Value.GetType(), map, depth + 1, engineOwned, out item) ? item : each.Value;
                }
                result = copy;
                return true;
            }
            if (type.IsSerializable && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type))
            {
                var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map, depth + 1);
                result = copy;
                return true;
            }
            return engineOwned;
        }
    }
}
