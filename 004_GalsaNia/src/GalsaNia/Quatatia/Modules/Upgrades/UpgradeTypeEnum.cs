/*
 * String-backed enumeration of upgrade types. A static constructor creates nine named instances
 * and registers each in a private dictionary keyed by its string. The implicit conversion from
 * string and the string comparison operators look up that dictionary and throw
 * `InvalidCastException` for unknown strings. Equality and hashing use `TypeString`.
 * `UpgradeTypeConverter` writes `TypeString` to JSON and reads a JSON string back through the
 * implicit conversion, mapping JSON null to `NONE`.
 */
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Upgrades
{
	[Serializable]
	[JsonObject]
    public class UpgradeType
    {
        /// <summary>
        /// Filled once by the static constructor and read by the conversions and comparisons.
        /// </summary>
        private static Dictionary<string, UpgradeType> _types;

		/// <summary>
		/// Private, so only `Add` creates instances and each registered string maps to one
		/// instance.
		/// </summary>
		UpgradeType(string type)
        {
			TypeString = type;
        }

        public static UpgradeType NONE { get; private set; }
        public static UpgradeType PRODUCTION_SLOT { get; private set; }
        public static UpgradeType PRODUCTION_CAP { get; private set; }
        public static UpgradeType ENERGY_CAP { get; private set; }
		public static UpgradeType EXPERIENCE_FACTOR { get; private set; }
		public static UpgradeType REPAIR { get; private set; }
		public static UpgradeType WAREHOUSE_SPACE { get; private set; }
        public static UpgradeType DECORATION { get; private set; }
		public static UpgradeType LIVING_SPACE { get; private set; }

        public string TypeString { get; private set; }

		static UpgradeType()
		{
            _types = new Dictionary<string, UpgradeType>();
            NONE = Add("none");
            PRODUCTION_SLOT = Add("production_slot");
			PRODUCTION_CAP = Add("production_cap");
			ENERGY_CAP = Add("energy_cap");
			EXPERIENCE_FACTOR = Add("experience_factor");
			REPAIR = Add("repair");
			WAREHOUSE_SPACE = Add("warehouse_space");
            DECORATION = Add("decoration");
			LIVING_SPACE = Add("living_space");
        }

        protected static UpgradeType Add(string type)
        {
			UpgradeType t = new UpgradeType(type);
            // `Dictionary.Add` throws `ArgumentException` if the same string is registered twice.
            _types.Add(type, t);
            return t;
        }

        public override bool Equals(object obj)
        {
            if (obj is UpgradeType)
            {
                UpgradeType other = (UpgradeType)obj;
                // An instance with a null `TypeString` never equals anything.
                if (other.TypeString != null && other.TypeString.Equals(this.TypeString))
                    return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Hashes the same string that `Equals` compares, keeping the two consistent.
            return TypeString.GetHashCode();
        }


        public static implicit operator UpgradeType(string s)
        {
            if (_types.ContainsKey(s))
            {
                return _types[s];
            }
            // An unknown string throws instead of yielding null. A null string throws
            // `ArgumentNullException` from `ContainsKey`.
            throw new InvalidCastException("Cannot cast " + s + " to SkillType: no type found for " + s);
        }

        public static bool operator ==(UpgradeType a, UpgradeType b)
        {
            // Either side null gives false, so even null == null is false and null != null is
            // true.
            if ((object)a == null || (object)b == null)
                return false;
            return a.Equals(b);
        }

        public static bool operator ==(UpgradeType a, string b)
        {
            if ((object)a == null || b == null)
                return false;
            // An unknown string throws even when `a` is a valid instance.
            if (!_types.ContainsKey(b))
            {
                throw new InvalidCastException("Cannot cast " + b + " to SkillType: no type found for " + b);
            }
            return a.Equals(_types[b]);
        }

        public static bool operator !=(UpgradeType a, UpgradeType b)
        {
            // The negation of `==`, so a null operand on either side gives true.
            return !(a == b);
        }

        public static bool operator !=(UpgradeType a, string b)
        {
            return !(a == b);
        }
    }

    public class UpgradeTypeConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue( (((UpgradeType)value).TypeString));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.String)
            {
				string name = (string) reader.Value;
                // An unknown string throws `InvalidCastException` out of `ReadJson`.
                return (UpgradeType)name;
            }
            else if (reader.TokenType == JsonToken.Null)
                return UpgradeType.NONE;
            // Any other token type, such as a number or an object, reads as null.
            return null;
        }

        public override bool CanConvert(Type objectType)
        {
            return (typeof(UpgradeType) == objectType);
        }
    }
}
