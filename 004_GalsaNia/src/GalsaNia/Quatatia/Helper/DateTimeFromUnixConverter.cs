/*
 * Json.NET converter that writes a DateTime as whole Unix seconds and reads it back from an
 * integer token or a numeric string, using the DateUtils extension methods.
 */
namespace GalsaNia.Quatatia.Helper
{
    #region using

    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System;

    #endregion

    public class DateTimeFromUnixConverter : DateTimeConverterBase
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // ToUnixTime converts to UTC first and rounds to whole seconds, so sub-second
            // precision is dropped.
            writer.WriteValue(((DateTime)value).ToUnixTime());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.String)
            {
                // A string that does not parse as a long, or any other token type, ends in a null
                // result.
                long unixTimestamp = 0;
                string value = reader.Value as string;
                if (long.TryParse(value, out unixTimestamp))
                {
                    return unixTimestamp.FromUnixTime();
                }
            }
            else if (reader.TokenType == JsonToken.Integer)
            {
                long unixTimestamp = (long)reader.Value;
                return unixTimestamp.FromUnixTime();
            }

            return null;
        }
    }
}
