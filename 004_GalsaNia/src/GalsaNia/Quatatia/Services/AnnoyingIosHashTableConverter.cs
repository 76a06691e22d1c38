/*
 * Json.NET converter that turns a JSON object into an AnnoyingIosHashtable, with each value stored
 * as its property's text. A token other than an object start gives an empty table instead of an
 * error.
 */
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace GalsaNia.Quatatia.Services
{
	internal class AnnoyingIosHashtableConverter : JsonCreationConverter<AnnoyingIosHashtable>
	{
		public AnnoyingIosHashtableConverter()
		{
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType != JsonToken.StartObject)
			{
				int depth = reader.Depth;
				while (reader.Read() && reader.Depth == depth)
				{
                }
				return new AnnoyingIosHashtable();
			}
			JObject jObject = JObject.Load(reader);
			return this.Create(objectType, jObject);
		}

		protected override AnnoyingIosHashtable Create(Type objectType, JObject jObject)
		{
			AnnoyingIosHashtable annoyingIosHashtable = new AnnoyingIosHashtable();
			if (jObject.Count == 0)
			{
				return annoyingIosHashtable;
			}
			foreach (JProperty jProperty in jObject.Properties())
			{
				// Values are kept as strings, so {"a":1,"s":"x"} gives "a" → "1" and "s" → "x". A
				// nested object or array is stored as its JSON text.
				annoyingIosHashtable.Add(jProperty.Name, jProperty.Value.ToString());
			}
			return annoyingIosHashtable;
		}
	}
}
