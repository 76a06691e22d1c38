/*
 * Json.NET converter that writes a BuildingType as its type string and reads a string token back
 * through the implicit string cast.
 */
using System;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Park
{
	public class BuildingTypeConverter : JsonConverter
	{
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(((BuildingType) value).TypeString);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.String) {
                var s = (string) reader.Value;
                
                return (BuildingType) s;
            }

            // Any token other than a string, including null, reads as null; an unknown string
            // throws from the cast.
            return null;
        }

	    public override bool CanConvert(Type objectType)
	    {
	        return typeof (BuildingType) == objectType;
	    }
	}
}
