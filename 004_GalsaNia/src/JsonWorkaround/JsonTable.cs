/*
 * Holds JSON values in a string-keyed dictionary and adds accessors that cast or convert the value
 * stored under a key. Unlike JsonObject, nothing here guards against a missing key, which makes
 * the indexer throw, or against a value of the wrong type, which makes the casts throw.
 */
using System;
using System.Collections.Generic;

namespace JsonWorkaround
{
	public class JsonTable : Dictionary<string, object>
	{
		public JsonTable() : base () 
		{ 
		}
		
		public JsonTable GetSubtable(string identifier)
		{ 
			return (JsonTable)this[identifier];
		}
		
		/// <summary>
		/// Only JsonObject, string, bool and int values are encoded. Any other value, such as a
		/// double, a JsonArray or null, falls to the default case and gives an empty string.
		/// </summary>
		public string ToJson(string identifier)
		{
            switch (this[identifier])
			{
			case JsonObject jsonObject:
				return Json.Encode(jsonObject);

			case string json:
				return Json.Encode(json);

			case bool booleanValue:
				return Json.Encode(booleanValue);
				
			case int intValue:
				return Json.Encode(intValue);
				
			default:
				return string.Empty;
			}
        }
		
		/// <summary>
		/// Copies the entries into a new JsonObject and encodes that copy.
		/// </summary>
		public string ToJson()
		{
			return Json.Encode(new JsonObject(this));
		}

		public int ToInt()
		{
			return Convert.ToInt32(this);
		}
		
		public int ToInt(string identifier)
		{
			return Convert.ToInt32(this[identifier]);
		}
		
		public double ToDouble(string identifier)
		{ 
			return Convert.ToDouble(this[identifier]);
		}

		public double ToDouble()
		{
			return Convert.ToDouble(this);
		}

		public bool ToBoolean(string identifier)
		{ 
			return Convert.ToBoolean(this[identifier]);
		}

		public bool ToBoolean()
		{
			return Convert.ToBoolean(this);
		}

		public string ToString(string identifier)
		{ 
			return Convert.ToString(this[identifier]);
		}

		public JsonArray ToArray(string identifier)
		{ 
			return (JsonArray)this[identifier];
		}

		public bool IsArray(string identifier)
		{
			return this[identifier] is JsonArray;
		}
		
		public bool IsTable(string identifier)
		{
			return this[identifier] is JsonTable;
		}
	}
}
