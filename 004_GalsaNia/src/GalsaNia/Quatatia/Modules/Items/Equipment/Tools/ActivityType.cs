/*
 * Defines a string-backed activity tag that is compared by value, plus helpers that test whether
 * two tag lists share an entry. A JSON converter stores each tag as its plain string. NONE acts as
 * a wildcard in IsMet, and a JSON null reads back as NONE.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace GalsaNia.Quatatia.Modules.Items.Equipment.Tools
{
	public static class ActivityTypeExtensions
	{
		/// <summary>
		/// Returns true as soon as any pair of entries from the two lists compares equal through
		/// the == operator; two empty lists give false.
		/// </summary>
		public static bool Contains (this IEnumerable<ActivityType> types, IEnumerable<ActivityType> compareWith)
		{
			foreach(var type in types)
			{
				foreach(var cmp in compareWith)
				{
					if(cmp == type)
						return true;
				}
			}
			return false;
		}

		public static bool IsMet(this IEnumerable<ActivityType> types, IEnumerable<ActivityType> compareWith)
		{
			// A missing requirement list, or one that contains NONE, is met by anything, even a
			// null compareWith. For example, [none] against [axe] is true, and [axe] against null
			// is false.
			if(types == null || types.Any(t => t == ActivityType.NONE))
				return true;
			if (compareWith == null)
				return false;
			foreach(var type in types)
			{
				foreach(var cmp in compareWith)
				{
					if(cmp == type)
						return true;
				}
			}
			return false;
		}

		public static IEnumerable<ActivityType> AsList(this ActivityType type)
		{
			return new List<ActivityType>{type};
		}


		public static bool IsNone(this IEnumerable<ActivityType> types)
		{
			// A single ActivityType is not a sequence, so this binds to LINQ's Contains, which
			// matches through the Equals override.
			return types.Contains(ActivityType.NONE);
		}
	}

	[System.Serializable]
	public class ActivityType
	{
		public static ActivityType NONE = new ActivityType("none");

		public ActivityType (string value)
		{
			TypeString = value;
		}

		public string TypeString { get; private set; }

		/// <summary>
		/// Two tags are equal when the other tag's TypeString is non-null and equal by ordinal
		/// string comparison, so "Axe" and "axe" differ.
		/// </summary>
		public override bool Equals (object obj)
		{
			if(obj is ActivityType)
			{
				var at = (ActivityType)obj;
				if(at.TypeString != null && at.TypeString.Equals(TypeString))
				{
					return true;
				}
			}
			return false;
		}

		public override int GetHashCode ()
		{
			return TypeString.GetHashCode ();
		}

		/// <summary>
		/// Lets a string be used where a tag is expected; each conversion creates a new instance,
		/// which Equals treats as interchangeable with others of the same text.
		/// </summary>
		public static implicit operator ActivityType(string s)
		{
			return new ActivityType(s);
		}

		public static bool operator ==(ActivityType a, ActivityType b)
		{
			// Any null operand gives false, so even two null references compare unequal here.
			if ((object)a == null || (object)b == null)
				return false;
			return a.Equals(b);
		}

		public static bool operator ==(ActivityType a, string b)
		{
			if ((object)a == null || (string)b == null)
				return false;
			return a.Equals(new ActivityType(b));
		}

		public static bool operator !=(ActivityType a, ActivityType b)
		{
			return !(a==b);
		}
		public static bool operator !=(ActivityType a, string b)
		{
			return !(a==b);
		}
	}

	public class ActivityTypeConverter : Newtonsoft.Json.JsonConverter
	{
		public override void WriteJson (Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
		{
			writer.WriteValue(((ActivityType)value).TypeString);
		}
		public override object ReadJson (Newtonsoft.Json.JsonReader reader, System.Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
		{
			if(reader.TokenType == Newtonsoft.Json.JsonToken.String)
			{
				string val = (string)reader.Value;
				return ((ActivityType)val);
			}
			if(reader.TokenType == Newtonsoft.Json.JsonToken.Null)
			{
				return ActivityType.NONE;
			}
			// Tokens other than a string or null yield null instead of a tag.
			return null;
		}

		public override bool CanConvert (System.Type objectType)
		{
			return typeof(ActivityType) == objectType;
		}
	}

}
