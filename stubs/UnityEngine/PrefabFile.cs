// Stands in for the Unity engine: prefab assets, read from the plain XML files `<name>.prefab` under the resources folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Builds a prefab asset from its file. The file holds one GameObject tree:
    /// <code>
    /// &lt;GameObject name="BankWindow" active="true"&gt;
    ///   &lt;Component type="CanvasGroup"/&gt;
    ///   &lt;Component type="BankWindow"&gt;                    (short or full type name)
    ///     &lt;Field name="MaxRows" value="5"/&gt;              (numbers, bool, string, enum, "x,y,z" vectors, "r,g,b,a" colours)
    ///     &lt;Field name="GoldValue" ref="Gold"/&gt;           (an object of this prefab by its child path, "." the root;
    ///                                                     the field's type picks the GameObject, Transform or component)
    ///     &lt;Field name="Slot" prefab="Prefabs/UI/Slot"/&gt;   (another prefab by its resource path)
    ///     &lt;Field name="Icon" asset="icon_gold"/&gt;        (art: a blank placeholder of the field's type)
    ///     &lt;Field name="Items"&gt;&lt;Item ref="A"/&gt;&lt;Item ref="B"/&gt;&lt;/Field&gt;   (an array or List)
    ///     &lt;Field name="Properties"&gt;&lt;Item key="type"&gt;..&lt;/Item&gt;&lt;/Field&gt;     (a dictionary keyed by strings)
    ///     &lt;Field name="Config"&gt;&lt;Field name="Prefab" ref="Row"/&gt;&lt;/Field&gt; (the fields of a plain class value)
    ///   &lt;/Component&gt;
    ///   &lt;GameObject name="Exchange" layer="UI"&gt;         (a layer by its number or its name)
    ///     &lt;Component type="Button"&gt;
    ///       &lt;Field name="onClick"&gt;&lt;Listener ref="." component="BankWindow" method="Exchange"/&gt;&lt;/Field&gt;
    ///       (argref="Tab" hands an object of this prefab, or its component of the parameter's type, as the argument)
    ///     &lt;/Component&gt;
    ///   &lt;/GameObject&gt;
    /// &lt;/GameObject&gt;
    /// </code>
    /// A listener calls the public method on the component (or the GameObject) that it names, with its
    /// argref, or with the event's own value where it gives none; listeners are kept by Instantiate.
    /// The asset is neither in the scene nor awoken: Instantiate makes the live copies.
    /// </summary>
    internal static class PrefabFile
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static GameObject Read(string file, string path, Action<string, GameObject> loaded)
        {
            var root = XDocument.Load(file).Root;
            var go = new GameObject((string)root.Attribute("name") ?? System.IO.Path.GetFileName(path));
            go._activeSelf = false;
            loaded(path, go);
            var pending = new List<Action>();
            Build(go, root, go, pending);
            foreach (var resolve in pending) resolve();
            UnityHost.Unregister(go);
            go._activeSelf = (string)root.Attribute("active") != "false";
            return go;
        }

        private static void Build(GameObject go, XElement element, GameObject root, List<Action> pending)
        {
            int layer;
            if (element.Attribute("layer") != null) go.layer = int.TryParse((string)element.Attribute("layer"), out layer) ? layer : LayerMask.NameToLayer((string)element.Attribute("layer"));
            if (element.Attribute("position") != null) go.transform.localPosition = (Vector3)Parse((string)element.Attribute("position"), typeof(Vector3));
            foreach (var child in element.Elements())
            {
                if (child.Name == "Component")
                {
                    var type = ComponentType((string)child.Attribute("type"));
                    var component = go.GetComponent(type);
                    if (component == null || !typeof(Transform).IsAssignableFrom(type)) component = go.AddComponent(type);
                    Instantiate(component, 0);
                    SetFields(component, child, root, pending);
                }
                else if (child.Name == "GameObject")
                {
                    var childGo = new GameObject((string)child.Attribute("name") ?? "GameObject");
                    childGo.transform.SetParent(go.transform, false);
                    childGo._activeSelf = (string)child.Attribute("active") != "false";
                    Build(childGo, child, root, pending);
                }
            }
        }

        /// <summary>
        /// Gives each serialized field of a plain [Serializable] class that is still null a new
        /// instance, as the engine's serializer does: such a field is never null on a loaded component.
        /// </summary>
        private static void Instantiate(object target, int depth)
        {
            if (depth > 7) return;
            foreach (var field in target.GetType().GetFields(Members))
            {
                var type = field.FieldType;
                if ((!field.IsPublic && !field.IsDefined(typeof(SerializeField), true)) || field.IsInitOnly || field.IsNotSerialized || field.GetValue(target) != null) continue;
                if (!type.IsClass || type.IsAbstract || type.IsArray || type.IsGenericType || !type.IsSerializable || typeof(Object).IsAssignableFrom(type)
                    || typeof(Delegate).IsAssignableFrom(type) || type.Assembly == typeof(object).Assembly || type.GetConstructor(Members, null, Type.EmptyTypes, null) == null) continue;
                var value = Activator.CreateInstance(type, true);
                field.SetValue(target, value);
                Instantiate(value, depth + 1);
            }
        }

        private static void SetFields(object target, XElement owner, GameObject root, List<Action> pending)
        {
            foreach (var element in owner.Elements("Field"))
            {
                string name = (string)element.Attribute("name");
                var field = FindField(target.GetType(), name);
                var property = field == null ? target.GetType().GetProperty(name, Members) : null;
                if (field == null && (property == null || !property.CanWrite))
                    throw new Exception("Prefab: " + target.GetType().Name + " has no field " + name);
                Type type = field != null ? field.FieldType : property.PropertyType;
                Action<object> set = v => { if (field != null) field.SetValue(target, v); else property.SetValue(target, v); };
                Func<object> get = () => field != null ? field.GetValue(target) : property.GetValue(target);
                if (typeof(UnityEventBase).IsAssignableFrom(type))
                {
                    var unityEvent = (UnityEventBase)(get() ?? Activator.CreateInstance(type, true));
                    set(unityEvent);
                    foreach (var listener in element.Elements("Listener"))
                    {
                        var call = new PersistentCall { Method = (string)listener.Attribute("method") };
                        unityEvent.AddPersistent(call);
                        var l = listener;
                        pending.Add(() => call.Target = (string)l.Attribute("component") == null
                            ? Find(root, (string)l.Attribute("ref"))
                            : (Object)Find(root, (string)l.Attribute("ref")).GetComponent(ComponentType((string)l.Attribute("component"))));
                        if (listener.Attribute("argref") != null) pending.Add(() => call.ObjectArgument = Find(root, (string)l.Attribute("argref")));
                    }
                }
                else
                {
                    Value(element, type, get(), root, pending, set);
                }
            }
        }

        /// <summary>Hands the element's value to set, now or once the whole tree is built.</summary>
        private static void Value(XElement element, Type type, object current, GameObject root, List<Action> pending, Action<object> set)
        {
            var items = element.Elements("Item").ToList();
            if (element.Attribute("value") != null)
            {
                set(Parse((string)element.Attribute("value"), type));
            }
            else if (element.Attribute("asset") != null)
            {
                set(Resources.Placeholder((string)element.Attribute("asset"), type));
            }
            else if (element.Attribute("ref") != null)
            {
                pending.Add(() => set(As(Find(root, (string)element.Attribute("ref")), type)));
            }
            else if (element.Attribute("prefab") != null)
            {
                pending.Add(() => set(As(Resources.Load<GameObject>((string)element.Attribute("prefab")), type)));
            }
            else if (typeof(IDictionary).IsAssignableFrom(type))
            {
                var dictionary = (IDictionary)(current ?? Activator.CreateInstance(type, true));
                var itemType = type.GetInterfaces().First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>)).GetGenericArguments()[1];
                foreach (var item in items)
                {
                    string key = (string)item.Attribute("key");
                    Value(item, itemType, null, root, pending, v => dictionary[key] = v);
                }
                set(dictionary);
            }
            else if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var values = new object[items.Count];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                for (int i = 0; i < items.Count; i++)
                {
                    int index = i;
                    list.Add(itemType.IsValueType ? Activator.CreateInstance(itemType) : null);
                    Value(items[i], itemType, null, root, pending, v => list[index] = v);
                }
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(itemType, items.Count);
                    set(array);
                    pending.Add(() => list.CopyTo(array, 0));
                }
                else set(list);
            }
            else
            {
                var valueType = element.Attribute("type") != null ? ComponentType((string)element.Attribute("type")) : type;
                object value = current ?? Activator.CreateInstance(valueType, true);
                SetFields(value, element, root, pending);
                set(value);
            }
        }

        private static FieldInfo FindField(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var field = t.GetField(name, Members | BindingFlags.DeclaredOnly);
                if (field != null) return field;
            }
            return null;
        }

        private static GameObject Find(GameObject root, string path)
        {
            if (string.IsNullOrEmpty(path) || path == ".") return root;
            var found = root.transform.Find(path);
            if (found == null) throw new Exception("Prefab " + root.name + ": no object at " + path);
            return found.gameObject;
        }

        /// <summary>The object itself, its Transform, or its component of the wanted type.</summary>
        private static object As(GameObject go, Type type)
        {
            if (go == null || type.IsInstanceOfType(go)) return go;
            var c = go.GetComponent(type);
            if (c == null) throw new Exception("Prefab: " + go.name + " has no " + type.Name);
            return c;
        }

        internal static object Parse(string text, Type type)
        {
            if (type == typeof(string) || type == typeof(object)) return text;
            var nullable = Nullable.GetUnderlyingType(type);
            if (nullable != null) return Parse(text, nullable);
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type.IsPrimitive) return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Placeholder(text, type);
            var parts = text.Split(',').Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            if (type == typeof(Vector2)) return new Vector2(parts[0], parts[1]);
            if (type == typeof(Vector3)) return new Vector3(parts[0], parts[1], parts[2]);
            if (type == typeof(Color)) return new Color(parts[0], parts[1], parts[2], parts.Length > 3 ? parts[3] : 1f);
            throw new Exception("Prefab: no value of type " + type.Name + " from " + text);
        }

        /// <summary>A type by its full name, or by its name without namespace where that names one type (or one component type).</summary>
        internal static Type ComponentType(string name)
        {
            Type found;
            if (!_types.TryGetValue(name, out found)) _types[name] = found = FindType(name);
            return found;
        }

        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        private static Type FindType(string name)
        {
            var types = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .Where(t => t.FullName == name || t.Name == name).ToList();
            var exact = types.Where(t => t.FullName == name).ToList();
            if (exact.Count == 1) return exact[0];
            if (types.Count == 1) return types[0];
            var components = types.Where(t => typeof(Component).IsAssignableFrom(t)).ToList();
            if (components.Count == 1) return components[0];
            throw new Exception("Prefab: " + (types.Count == 0 ? "no type " : "more than one type ") + name);
        }
    }
}
