// Stands in for the Unity engine: JsonUtility, JSON of the fields the engine serializes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Reads and writes public and [SerializeField] fields (not properties), nested [Serializable]
    /// classes, arrays and lists. Abstract and other unserializable field types are left alone.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream)) Write(writer, obj, obj.GetType());
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (var doc = JsonDocument.Parse(json)) Populate(doc.RootElement, objectToOverwrite);
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            var seen = new HashSet<string>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        && Serializable(f.FieldType) && seen.Add(f.Name))
                        yield return f;
        }

        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            // Jagged arrays pass here because the element type is checked again, and so do lists
            // of lists at the next line, though Unity's serializer skips nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return !t.IsAbstract && !t.IsInterface && !t.IsGenericTypeDefinition && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Assembly != typeof(object).Assembly || t.IsValueType && !t.IsGenericType);
        }

        private static void Write(Utf8JsonWriter w, object value, Type type)
        {
            // A null field of a serializable class is written as null here, where Unity writes the
            // fields of a default instance instead.
            if (value == null) { if (type == typeof(string)) w.WriteStringValue(string.Empty); else w.WriteNullValue(); }
            else if (type == typeof(string)) w.WriteStringValue((string)value);
            else if (type == typeof(bool)) w.WriteBooleanValue((bool)value);
            else if (type.IsEnum) w.WriteNumberValue(Convert.ToInt64(value));
            else if (type.IsPrimitive) w.WriteRawValue(Convert.ToString(value, CultureInfo.InvariantCulture));
            else if (value is IList)
            {
                var itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                w.WriteStartArray();
                foreach (var item in (IList)value) Write(w, item, itemType);
                w.WriteEndArray();
            }
            else
            {
                w.WriteStartObject();
                foreach (var f in Fields(value.GetType()))
                {
                    w.WritePropertyName(f.Name);
                    Write(w, f.GetValue(value), f.FieldType);
                }
                w.WriteEndObject();
            }
        }

        private static void Populate(JsonElement json, object target)
        {
            foreach (var f in Fields(target.GetType()))
            {
                JsonElement e;
                if (json.TryGetProperty(f.Name, out e)) f.SetValue(target, Read(e, f.FieldType));
            }
        }

        private static object Read(JsonElement e, Type type)
        {
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True;
            if (type.IsEnum) return Enum.ToObject(type, e.GetInt64());
            if (type.IsPrimitive) return Convert.ChangeType(e.GetRawText(), type, CultureInfo.InvariantCulture);
            if (type.IsArray || type.IsGenericType)
            {
                var itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().Select(x => Read(x, itemType)).ToList() : new List<object>();
                var list = type.IsArray ? (IList)Array.CreateInstance(itemType, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                    if (type.IsArray) list[i] = items[i]; else list.Add(items[i]);
                return list;
            }
            var obj = Activator.CreateInstance(type, true);
            if (e.ValueKind == JsonValueKind.Object) Populate(e, obj);
            return obj;
        }
    }
}
