/*
 * Holds a JSON array as a list of plain objects, with typed getters that parse each element's
 * string form and return a default value instead of throwing. Nested objects and arrays are read
 * by turning the element back into JSON text with ToString and parsing it again with
 * Json.Deserialize.
 */
using System.Collections.Generic;

namespace JsonWorkaround
{
    public class JsonArray : List<object>, IJsonResult
    {
        public JsonArray()
            : base()
        {
        }

        /// <summary>
        /// Any failure is caught and gives 0, including an index out of range or text such as
        /// "1.5", so the nullable result is never null.
        /// </summary>
        public int? GetInt(int index)
        {
            int? result = 0;
            try
            {
                result = int.Parse(this[index].ToString());
                return result;
            }
            catch
            {
                return result;
            }
        }

        public double? GetDouble(int index)
        {
            double? result = 0.0;
            try
            {
                result = double.Parse(this[index].ToString());
                return result;
            }
            catch
            {
                return result;
            }
        }

        /// <summary>
        /// The match is case-sensitive: only the exact text "true" or "1" gives true, and any
        /// failure gives false.
        /// </summary>
        public bool? GetBool(int index)
        {
            bool? result = false;
            try
            {

                result = string.Equals(this[index].ToString(), "true") || string.Equals(this[index].ToString(), "1");
                return result;
            }
            catch
            {
                return result;
            }
        }

        public string GetString(int index)
        {
            try
            {
                return this[index].ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Unlike the getters above, nothing is caught here: a bad index throws. A parse result
        /// that is not a JsonObject gives null through the as cast.
        /// </summary>
        public JsonObject GetObject(int index)
        {
            return Json.Deserialize(this[index].ToString()) as JsonObject;
        }

        public JsonArray GetArray(int index)
        {
            return Json.Deserialize(this[index].ToString()) as JsonArray;
        }

        public JsonObject ToObject()
        {
            return null;
        }

        public JsonArray ToArray()
        {
            return this;
        }

        /// <summary>
        /// The JSON text, so a nested value read back through GetObject or GetArray parses again.
        /// </summary>
        public override string ToString()
        {
            return Json.Encode(this);
        }
    }
}
