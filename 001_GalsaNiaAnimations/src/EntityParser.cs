/*
 * Reads XML "entity" nodes into Entity objects keyed by id, merging them into the caller's
 * dictionary and picking out the single "actor" entity as the main entity. Each entity keeps its
 * "property" children as string values with a type, and Entity's typed getters parse those strings
 * on demand. The float getter parses with the thread's current culture, which Parse sets to en-US,
 * so dotted decimals such as "1.5" read correctly after a parse on the same thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace GalsaNia.Animations
{
    public class Entity
    {
        public Dictionary<string, Property> Properties = new Dictionary<string, Property>();
        public string SystemName;
        public string Id;
        public string Type;

        public string GetStringProperty(string key, string @default = "")
        {
            if (Properties.ContainsKey(key)) return Properties[key].Value;
            return @default;
        }

        public float GetFloatProperty(string key, float @default = 0.0f)
        {
            // Passing null as the default makes a missing key and an empty value fall back to the
            // caller's default in the same way.
            string value = GetStringProperty(key, null);

            if (string.IsNullOrEmpty(value)) return @default;
            float parsed;

            if (float.TryParse(value, out parsed)) return parsed;
            return @default;
        }

        public bool GetBoolProperty(string key, bool @default = false)
        {
            string value = GetStringProperty(key, null);

            if (string.IsNullOrEmpty(value)) return @default;
            bool parsed;

            if (bool.TryParse(value, out parsed)) return parsed;
            return @default;
        }

        public bool HasProperty(string key)
        {
            return Properties.ContainsKey(key);
        }
    }

    public static class EntityParser
    {
        /// <summary>
        /// The caller's dictionary must already exist; found entities are added to it or replace
        /// its entries, and nothing is removed.
        /// </summary>
        public static bool Parse(string xmlData, ref Dictionary<string, Entity> entities, out Entity mainEntity)
        {
            XmlHelper doc = new XmlHelper();
            doc.FromString(xmlData);

            return Parse(doc, ref entities, out mainEntity);
        }

        public static bool Parse(XmlHelper doc, ref Dictionary<string, Entity> entities, out Entity mainEntity)
        {
            // The culture stays set on the thread after Parse returns, so later number parsing
            // there also uses en-US rules.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-Us");
            mainEntity = null;

            foreach (XmlHelper node in doc.GetChildNodes("entity"))
            {
                Entity e = new Entity();
                // A missing attribute yields "", so entities without an id all share the key "".
                e.Id = node.GetAttribute("id", "");
                e.SystemName = node.GetAttribute("systemname", "");
                e.Type = node.GetAttribute("type", "");

                foreach (XmlHelper propNode in node.GetChildNodes("property"))
                {
                    Property prop = new Property();
                    string key = propNode.GetAttribute("key", "");
                    prop.Value = propNode.GetAttribute("value", "");
                    prop.Type = propNode.GetAttribute("type", "");
                    // A repeated key overwrites the earlier property, so the last one in the node
                    // wins.
                    e.Properties[key] = prop;
                }

                // A known id with the same SystemName is replaced by the new entity; a different
                // SystemName is logged and the new entity is dropped.
                if (entities.ContainsKey(e.Id))
                {
                    if (e.SystemName != entities[e.Id].SystemName)
                    {
                        Debug.LogError("duplicate entity id found:" + e.Id + " (" + e.SystemName + " vs " + entities[e.Id].SystemName + ")");
                        continue;
                    }
                }
                entities[e.Id] = e;

                if (e.Type == "actor")
                {
                    // A second actor stops parsing at once: it has already been stored in
                    // entities, mainEntity stays the first actor, and later nodes are not read.
                    if (mainEntity != null)
                        return false;
                    mainEntity = e;
                }
                else if (e.Type == "animation")
                {
                }
            }

            return true;
        }
    }
}
