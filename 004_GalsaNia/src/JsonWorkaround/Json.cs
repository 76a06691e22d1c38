using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonWorkaround
{
    /// <summary>
    /// Reads JSON text into JsonObject and JsonArray and writes values back as JSON text.
    /// </summary>
    public static class Json
    {
        /// <summary>
        /// Objects become JsonObject, arrays JsonArray, whole numbers long (BigInteger past its
        /// range), other numbers double; strings stay as written (no date parsing). Null or
        /// malformed text gives null.
        /// </summary>
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }

            try
            {
                using (var reader = new JsonTextReader(new System.IO.StringReader(json)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    JToken token = JToken.ReadFrom(reader);
                    // Text after the first value makes the whole input malformed.
                    if (reader.Read())
                    {
                        return null;
                    }
                    return Convert(token);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string Encode(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        private static object Convert(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var table = new JsonObject();
                    foreach (KeyValuePair<string, JToken> property in (JObject)token)
                    {
                        table[property.Key] = Convert(property.Value);
                    }
                    return table;
                case JTokenType.Array:
                    var list = new JsonArray();
                    foreach (JToken item in (JArray)token)
                    {
                        list.Add(Convert(item));
                    }
                    return list;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
