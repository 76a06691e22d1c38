/*
 * Base for daily-map actions. Each action is serialized with a "type" field holding its class
 * name, so the JSON can be read back into the right subclass.
 */
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;

namespace GalsaNia.Quatatia.Modules.DailyMap.Actions
{

    [JsonConverter(typeof(VODailyMapActionConverter))]
    public abstract class VODailyMapAction
    {
        [Browsable(false)]
        [JsonProperty("type")]
        public string Type
        {
            // Always returns the runtime class name. The empty setter lets the property be
            // deserialized without any effect.
            get { return GetType().Name; }
            set { }
        }
    }

    class VODailyMapActionConverter : JsonCreationConverter<VODailyMapAction>
    {
        protected override VODailyMapAction Create(Type objectType, JObject jObject)
        {
            // For example, "type": "SpawnNpcAction" resolves to
            // GalsaNia.Quatatia.Modules.DailyMap.Actions.SpawnNpcAction, and a name with no
            // matching class throws.
            Type actionType = Type.GetType("GalsaNia.Quatatia.Modules.DailyMap.Actions." + jObject["type"].ToString());

            if (actionType == null)
            {
                throw new NotImplementedException("GalsaNia.Quatatia.Modules.DailyMap.Actions." + jObject["type"].ToString() + " is not implemented");
            }

            return (VODailyMapAction)Activator.CreateInstance(actionType);
        }
    }
}
