using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Helper
{
    /// <summary>
    /// Base of the converters that pick the object to build from the JSON itself: the object is
    /// loaded whole, Create chooses and builds the instance (by a type field, say), and the
    /// serializer then fills its members from the same JSON. Callers that read by hand may pass no
    /// serializer; a default one fills the members then. Writing is left to Json.NET's default.
    /// </summary>
    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        /// <summary>
        /// Builds the instance for one JSON object; it may fill it completely or leave the rest to
        /// the serializer.
        /// </summary>
        protected abstract T Create(Type objectType, JObject jObject);

        public override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        /// <summary>
        /// JSON null gives null; Create returning null skips the fill.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            JObject jObject = JObject.Load(reader);
            T target = Create(objectType, jObject);
            if (target == null)
                return null;

            JsonSerializer filler = serializer ?? JsonSerializer.CreateDefault();
            using (JsonReader objectReader = jObject.CreateReader())
            {
                filler.Populate(objectReader, target);
            }

            return target;
        }

        /// <summary>
        /// Only reached by a subclass that turns CanWrite on without writing itself: the value is
        /// written member by member as Json.NET would without this converter.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            JObject.FromObject(value).WriteTo(writer);
        }
    }
}
