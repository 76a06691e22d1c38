/*
 * Base for JSON-serializable action generators. Each subclass must carry an
 * ActionGeneratorAttribute naming the action class it produces, and the constructor throws if it
 * is absent. Id writes the subclass name as "_id" and GenerateType writes the attribute's class
 * name as "type". Both setters ignore their input, so these values always follow the runtime type.
 * The converter resolves "_id" back to a class in the actions or generation namespace and creates
 * it.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions.Generation
{
    /// <summary>
    /// A class may carry only one of these, so the lookup in GenerateType takes the first match.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ActionGeneratorAttribute : Attribute
    {
        public ActionGeneratorAttribute(Type actionGeneratorClass)
        {
            ActionClass = actionGeneratorClass;
        }

        public Type ActionClass { get; private set; }
    }


    [JsonConverter(typeof(VOGeneratableActionConverter))]
    public abstract class VOGeneratableAction
    {
        private string _generateType;

        public VOGeneratableAction()
        {
            Type type = GetType();
            // Inherited attributes count, so a base class marked with the attribute covers its
            // subclasses.
            if (!type.IsDefined(typeof(ActionGeneratorAttribute), true))
            {
                throw new Exception("ActionGeneratorAttribute is missing on class " + type.Name);
            }
        }

        [JsonProperty("_id")]
        [Browsable(false)]
        public string Id
        {
            get { return this.GetType().Name; }
            // The empty setter lets JSON deserialization assign "_id" while the value stays the
            // class name.
            set { }
        }

        [JsonProperty("type")]
        [Browsable(false)]
        public string GenerateType
        {
            get
            {
                // The attribute's class name is looked up once and then cached in _generateType.
                if (String.IsNullOrEmpty(_generateType))
                {
                    object[] customAttributes = this.GetType().GetCustomAttributes(true);
                    foreach (var attribute in customAttributes)
                    {
                        if (attribute is ActionGeneratorAttribute)
                        {
                            _generateType = (attribute as ActionGeneratorAttribute).ActionClass.Name;
                            break;
                        }
                    }
                }
                return _generateType;
            }
            set
            {
            }
        }
    }

    class VOGeneratableActionConverter : JsonCreationConverter<VOGeneratableAction>
    {
        protected override VOGeneratableAction Create(Type objectType, JObject jObject)
        {
            // The id must be a class name within the trigger actions namespace or its generation
            // namespace; any other value throws instead of returning null.
            Type type = Type.GetType("GalsaNia.Quatatia.Modules.Triggers.Actions." + jObject["_id"])
                ?? Type.GetType("GalsaNia.Quatatia.Modules.Triggers.Actions.Generation." + jObject["_id"]);
            if (type == null)
            {
                throw new NotImplementedException("GalsaNia.Quatatia.Modules.Triggers.Actions." + jObject["_id"] + " is not implemented");
            }
            // The type needs a public parameterless constructor, and creating it runs the
            // attribute check in the base constructor.
            return (VOGeneratableAction)Activator.CreateInstance(type);
        }
    }
}
