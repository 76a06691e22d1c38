/*
 * Json.NET converter that builds an empty Balance for JSON objects and returns null when the token
 * is an array.
 */
using System;
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Payment {
	public class BalanceConverter : JsonCreationConverter<Balance> {
		protected override Balance Create(Type objectType, JObject jObject) {
			return new Balance();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
			JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.StartArray) {
				// Advances one token past the opening bracket, which for an empty array []
				// consumes the closing bracket, and then yields no Balance.
				reader.Read();
				return null;
			} else {
				return base.ReadJson(reader, objectType, existingValue, serializer);
			}
		}
	}
}
