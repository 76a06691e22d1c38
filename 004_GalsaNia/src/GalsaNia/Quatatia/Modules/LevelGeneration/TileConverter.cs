/*
 * Converts Tile objects to and from JSON with Newtonsoft.Json. Writing emits a fixed set of
 * properties and leaves out contentspaces when the tile has none. Reading loads the whole object
 * into a JObject and builds a new Tile by walking its properties, so property order does not
 * matter and unknown names are skipped. Bounds, connectors and content spaces are each rebuilt as
 * Cuboid values from X, Y, Z and XExpand, YExpand, ZExpand fields.
 */
using GalsaNia.LevelGenerator;
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace GalsaNia.Quatatia.Modules.LevelGeneration
{
    public class TileConverter : JsonCreationConverter<Tile>
    {
        /// <summary>
        /// The whole object is loaded first because Create dispatches on property names, and that
        /// needs the complete set of properties rather than a forward-only reader.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jObject = JObject.Load(reader);
            return Create(objectType, jObject, serializer, reader);
        }

        /// <summary>
        /// Returning true makes Json.NET send tile serialization through WriteJson below.
        /// </summary>
        public override bool CanWrite
        {
            get { return true; }
        }
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Tile tile = (Tile)value;

            writer.WriteStartObject();
            writer.WritePropertyName("_id");
            serializer.Serialize(writer, tile.Id);
            writer.WritePropertyName("variants");
            serializer.Serialize(writer, tile.Variants);
            writer.WritePropertyName("valid_start_tile");
            serializer.Serialize(writer, tile.ValidStartTile);
            writer.WritePropertyName("bounds");
            serializer.Serialize(writer, tile.Bounds);
            writer.WritePropertyName("connectors");
            serializer.Serialize(writer, tile.Connectors);
            // An empty collection is not written, and Create adds no content spaces when the
            // property is absent.
            if(tile.ContentSpaces.Count > 0)
            {
                writer.WritePropertyName("contentspaces"); 
                serializer.Serialize(writer, tile.ContentSpaces);
            }
            writer.WriteEndObject();
        }

        protected Tile Create(Type objectType, JObject jObject, JsonSerializer serializer, JsonReader reader)
        {
            Tile tile = new Tile();
            foreach (JProperty property in jObject.Properties())
            {
                if (property.Name == "_id")
                {
                    // For a JSON string token, ToString gives the raw text without quotes.
                    tile.Id = property.Value.ToString();
                }
                else if (property.Name == "bounds")
                {
                    // The bounds object must hold all six fields; the three expand values are read
                    // as bytes, so each must fit in 0 to 255.
                    tile.SetBounds(new Cuboid(property.Value["X"].ToObject<int>(), property.Value["Y"].ToObject<int>(), property.Value["Z"].ToObject<int>(), property.Value["XExpand"].ToObject<byte>(), property.Value["YExpand"].ToObject<byte>(), property.Value["ZExpand"].ToObject<byte>()));
                }
                else if (property.Name == "connectors")
                {
                    AddConnectors(tile, property.Value);
                }
                else if (property.Name == "contentspaces")
                {
                    // contentspaces must be a JSON object; the cast throws InvalidCastException on
                    // an array or any other token kind.
                    AddContentSpaces(tile, (JObject)property.Value);
                }
                else if (property.Name == "variants")
                {
                    // Parsing the token's text accepts both a JSON number and a numeric string,
                    // while any other text throws a FormatException.
                    tile.Variants = Int32.Parse(property.Value.ToString());
                }
                else if (property.Name == "valid_start_tile")
                {
                    // A JSON boolean prints as True or False, which Boolean.Parse accepts
                    // regardless of case, so a quoted "true" also works.
                    tile.ValidStartTile = Boolean.Parse(property.Value.ToString());
                }
            }
            return tile;
        }


        /// <summary>
        /// Expects an array whose elements each hold a bounds object with the six cuboid fields and
        /// an entrance flag that is passed with it to AddConnector.
        /// </summary>
        private void AddConnectors(Tile tile, JToken connectors)
        {
            foreach (JToken connectorToken in connectors)
            {
                JToken boundsToken = connectorToken["bounds"];
                tile.AddConnector(new Cuboid(
                        boundsToken.Value<int>("X"),
                        boundsToken.Value<int>("Y"),
                        boundsToken.Value<int>("Z"),
                        boundsToken.Value<byte>("XExpand"),
                        boundsToken.Value<byte>("YExpand"),
                        boundsToken.Value<byte>("ZExpand")
                        ), connectorToken.Value<bool>("entrance"));
            }
        }
        /// <summary>
        /// Each property name is a content key and its value is an array of cuboids; every cuboid
        /// is added under that key, so one key can hold several spaces.
        /// </summary>
        private void AddContentSpaces(Tile template, JObject contentSpaces)
        {
            foreach (var contentSpaceProperty in contentSpaces.Properties())
            {
                foreach (var space in contentSpaceProperty.Value)
                {
                    template.AddContentSpace(contentSpaceProperty.Name, new Cuboid(
                        space.Value<int>("X"),
                        space.Value<int>("Y"),
                        space.Value<int>("Z"),
                        space.Value<byte>("XExpand"),
                        space.Value<byte>("YExpand"),
                        space.Value<byte>("ZExpand")
                    ));
                }
            }
        }

        /// <summary>
        /// Entry point called by the base class; the four-argument overload reads neither the
        /// serializer nor the reader, so the two nulls are never used.
        /// </summary>
        protected override Tile Create(Type objectType, JObject jObject)
        {
            return Create(objectType, jObject, null, null);
        }
    }
}
