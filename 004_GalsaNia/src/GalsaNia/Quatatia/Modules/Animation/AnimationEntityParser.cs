/*
 * Reads entity elements from XML into a shared dictionary keyed by id, together with their
 * property children, and picks the entity typed actor as the main entity. The string overload only
 * loads the XML and delegates.
 */
namespace GalsaNia.Quatatia.Modules.Animation
{
    using GalsaNia.Animations;
    using GalsaNia.Core.Utils;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;

    public static class AnimationEntityParser
    {
        public static bool Parse(string xmlData, ref Dictionary<string, Entity> entities, out Entity mainEntity)
        {
            XmlHelper helper = new XmlHelper();
            helper.FromString(xmlData);
            return Parse(helper, ref entities, out mainEntity);
        }

        public static bool Parse(XmlHelper doc, ref Dictionary<string, Entity> entities, out Entity mainEntity)
        {
            // Changes the culture of the calling thread for good, not just for this parse.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-Us");
            mainEntity = null;
            foreach (XmlHelper helper in doc.GetChildNodes("entity"))
            {
                Entity entity = new Entity
                {
                    Id = helper.GetAttribute("id", string.Empty),
                    SystemName = helper.GetAttribute("systemname", string.Empty),
                    Type = helper.GetAttribute("type", string.Empty)
                };
                foreach (XmlHelper helper2 in helper.GetChildNodes("property"))
                {
                    string key = helper2.GetAttribute("key", string.Empty);
                    Property property = new Property
                    {
                        Value = helper2.GetAttribute("value", string.Empty),
                        Type = helper2.GetAttribute("type", string.Empty)
                    };
                    // A repeated key within one entity overwrites the earlier property.
                    entity.Properties[key] = property;
                }
                // The same id with the same system name replaces the stored entity; a different
                // system name is logged and skipped, keeping the earlier entity.
                if (entities.ContainsKey(entity.Id) && (entity.SystemName != entities[entity.Id].SystemName))
                {
                    Logger.Log("duplicate entity id found:" + entity.Id + " (" + entity.SystemName + " vs " + entities[entity.Id].SystemName + ")", LogLevel.ERROR);
                    continue;
                }
                entities[entity.Id] = entity;
                if (entity.Type == "actor")
                {
                    // A second actor returns false after being stored; later elements are not read
                    // and mainEntity stays the first actor. With no actor the result is true and
                    // mainEntity is null.
                    if (mainEntity != null)
                    {
                        return false;
                    }
                    mainEntity = entity;
                    continue;
                }
            }
            return true;
        }
    }
}
