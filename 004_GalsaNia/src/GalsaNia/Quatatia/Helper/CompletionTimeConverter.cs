/*
 * Reads and writes EpochTime as whole seconds in JSON, adding DateUtils.ClientServerTimeDiff on
 * read and taking it off again on write.
 */
using Newtonsoft.Json;
using System;

namespace GalsaNia.Quatatia.Helper
{
	public class CompletionTimeConverter : JsonConverter
	{
		/// <summary>
		/// Written as the number returned by ToLong, with the server offset that ReadJson
		/// adds taken off again.
		/// </summary>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
			writer.WriteValue(((EpochTime)value).ToLong() - (long)DateUtils.ClientServerTimeDiff.TotalSeconds);
		}

		public override object ReadJson(JsonReader reader, Type objectType,
			object existingValue, JsonSerializer serializer)
		{
			// Numeric strings and integers are accepted, and an unparseable string or any other
			// token yields null. With an offset of 5 s a raw 1000 becomes 1005 and is written back
			// as 1000; the cast drops any fractional part of the offset.
			if (reader.TokenType == JsonToken.String)
			{
				long epochLong = 0;
				string val = (string)reader.Value;
				bool success = long.TryParse(val, out epochLong);
				if (success)
				{
					return new EpochTime(epochLong + (long)DateUtils.ClientServerTimeDiff.TotalSeconds);
				}
			}
			else if (reader.TokenType == JsonToken.Integer)
			{
				return new EpochTime((long)reader.Value + (long)DateUtils.ClientServerTimeDiff.TotalSeconds);
			}
			return null;
		}

		public override bool CanConvert(Type objectType)
		{
			return typeof(EpochTime) == objectType;
		}

	}
}
