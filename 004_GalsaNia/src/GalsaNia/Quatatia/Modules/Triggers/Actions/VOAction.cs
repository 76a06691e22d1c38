/*
 * Base for trigger actions. Subclasses implement Execute, may veto a run through MayExecute
 * (allowed by default with an empty reason), and add backend parameters by overriding AddParams.
 * GetParams collects those parameters into a new dictionary on each call. Type writes the class
 * name as "type", and IActionConverter turns that name back into an instance within this
 * namespace.
 */
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [Serializable]
    [JsonObject]
    public abstract class VOAction : IAction
    {
        public abstract void Execute(Dictionary<GlobalActionParam, object> globalActionParams);
         
        protected VOAction(){}

        public virtual bool MayExecute(out string reason)
        {
            reason = String.Empty;
            return true;
        }

        [Browsable(false)]
        [JsonProperty("type")]
        public string Type
        {
            get { return this.GetType().Name; }
            // The empty setter accepts "type" during deserialization while the value stays the
            // class name.
            set {}
        }

        public Dictionary<string, object> GetParams()
        {
            Dictionary <string, object> backendParams = new Dictionary<string, object>();
            AddParams(backendParams);
            return backendParams;
        }

        protected virtual void AddParams(Dictionary<string, object> backendParams)
        {
        }
    }


    class IActionConverter : JsonCreationConverter<IAction>
    {
        protected override IAction Create(Type objectType, JObject jObject)
        {
            // The name is resolved only within this namespace. Activator.CreateInstance throws for
            // a null type and needs a parameterless constructor.
            Type type =  Type.GetType("GalsaNia.Quatatia.Modules.Triggers.Actions." + jObject["type"]);
            return (IAction)Activator.CreateInstance(type);
        }
    }
}
