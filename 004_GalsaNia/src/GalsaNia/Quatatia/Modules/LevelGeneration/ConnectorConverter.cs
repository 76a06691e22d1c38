/*
 * Write-only JSON converter for level-generator connectors. It writes an object with "bounds" and
 * "entrance", and the calling serializer serializes each value.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static GalsaNia.LevelGenerator.Tile;
using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.Modules.LevelGeneration
{
    public class ConnectorConverter : JsonCreationConverter<Connector>
    {
        public override bool CanWrite { get { return true; } }
        /// <summary>
        /// With CanRead false, Json.NET deserializes Connector by its default rules and does not
        /// call this converter's reading path.
        /// </summary>
        public override bool CanRead { get { return false; } }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var connector = (Connector)value;
            writer.WriteStartObject();
            writer.WritePropertyName("bounds");
            serializer.Serialize(writer, connector.Bounds);
            writer.WritePropertyName("entrance");
            serializer.Serialize(writer, connector.Entrance);
            writer.WriteEndObject();
        }

        protected override Connector Create(Type objectType, JObject jObject)
        {
            // Reaching this throws NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
