/*
 * Holds a JSON object as a string-keyed dictionary with typed getters. Keys are looked up by the
 * ToString of the field argument, so any object can name a field. The scalar getters return 0,
 * 0.0, false or an empty string for a missing key, a null value or unparsable text. GetObject and
 * GetArray cast the stored value directly and throw on a missing key. ToString encodes the whole
 * dictionary with Json.Encode.
 */
using System;
using System.Collections.Generic;

namespace JsonWorkaround
{
    public class JsonObject : Dictionary<string, object>, IJsonResult
    {
        /// <summary>
        /// Copies each entry of the given dictionary one by one; a null dictionary throws when the
        /// loop reads its Keys.
        /// </summary>
        public JsonObject(Dictionary<string, object> dictionary)
            : base()
        {
            foreach (string key in dictionary.Keys)
            {
                Add(key, dictionary[key]);
            }
        }

        public JsonObject()
            : base()
        {
        }

        /// <summary>
        /// Takes the value first and the key second. The check comes first so that a duplicate key
        /// raises this general Exception with its own message, rather than the ArgumentException
        /// from Add.
        /// </summary>
        internal void SetValue(object value, string key)
        {
            if (ContainsKey(key))
            {
                throw new Exception("Object already contains key!");
            }
            Add(key, value);
        }

        public int? GetInt(object field)
        {
            int? result = 0;
            // A null field throws here on field.ToString(), outside the try blocks, so it is not
            // turned into the default.
            if (ContainsKey(field.ToString()) && this[field.ToString()] != null)
            {
                try
                {
                    result = int.Parse(this[field.ToString()].ToString());
                    return result;
                }
                catch
                {
                    try
                    {
                        // This is the fallback for decimal text: "3.7" fails int.Parse, parses as
                        // the double 3.7 and is truncated toward zero to 3. Text that is neither
                        // number gives 0.
                        result = (int)double.Parse(this[field.ToString()].ToString());
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }
            else
            {
                return result;
            }
        }

        public double? GetDouble(object field)
        {
            double? result = 0.0;
            if (ContainsKey(field.ToString()) && this[field.ToString()] != null)
            {
                try
                {
                    result = double.Parse(this[field.ToString()].ToString());
                    return result;
                }
                catch
                {
                    return result;
                }
            }
            else
            {
                return result;
            }
        }

        public bool? GetBool(object field)
        {
            bool? result = false;
            if (ContainsKey(field.ToString()) && this[field.ToString()] != null)
            {
                try
                {
                    var value = this[field.ToString()].ToString();
                    // Unlike JsonArray.GetBool, "true" is matched ignoring case, so "True" also
                    // gives true; "1" must match exactly.
                    result = string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase) || string.Equals(this[field.ToString()].ToString(), "1");
                    return result;
                }
                catch
                {
                    return result;
                }
            }
            else
            {
                return result;
            }
        }

        public string GetString(object field)
        {
            if (ContainsKey(field.ToString()) && this[field.ToString()] != null)
            {
                try
                {
                    string result = this[field.ToString()].ToString();
                    return result;
                }
                catch
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// There is no ContainsKey check: a missing key throws KeyNotFoundException. A value of
        /// another type, such as a string, gives null.
        /// </summary>
        public JsonObject GetObject(object field)
        {
            var value = this[field.ToString()];
            return value as JsonObject;
        }

        /// <summary>
        /// Like GetObject, this throws on a missing key and gives null for a value that is not a
        /// JsonArray.
        /// </summary>
        public JsonArray GetArray(object field)
        {
            return this[field.ToString()] as JsonArray;
        }

        public JsonObject ToObject()
        {
            return this;
        }

        public JsonArray ToArray()
        {
            return null;
        }

        public bool Contains(string field)
        {
            return ContainsKey(field);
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
