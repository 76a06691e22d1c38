/*
 * Holds a fixed set of mail kinds, each keyed by its string. The static constructor registers
 * every instance in a dictionary. The implicit string conversion and the string comparison
 * operators look names up there and throw InvalidCastException for unknown names, while equality
 * compares TypeString. MailTypeConverter writes a MailType to JSON as its string and reads it back
 * through that same lookup.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Mailbox {

	[Serializable] 
	public class MailType
	{
		private static readonly Dictionary<String, MailType> _types;

		public static MailType LEVEL_UP {get;private set;}
		public static MailType REDEEMED_TASK {get;private set;}
		public static MailType SYSTEM {get;private set;}

		private MailType( string type )
		{
			TypeString =  type;
		}

		static MailType()
		{
			// The dictionary must exist before the Add calls below; registering the same string
			// twice throws from Dictionary.Add.
			_types = new Dictionary<string, MailType>();

			LEVEL_UP=Add( "level_up" );
			REDEEMED_TASK=Add( "redeemed_task" );
			SYSTEM=Add( "system" );
		}

		public String TypeString {get;private set;}

		protected static MailType Add( string type )
		{
			MailType mType = new MailType( type );
			_types.Add( type, mType);
			return mType;
		}

		public override Boolean Equals( Object obj )
		{
			if ( obj is MailType )
			{
				MailType bt = (MailType)obj;
				if ( bt.TypeString != null && bt.TypeString.Equals( this.TypeString ) )
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Hashes TypeString, matching Equals, so equal types hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return TypeString.GetHashCode();
		}

		public static implicit operator MailType( string s )
		{
			if ( _types.ContainsKey( s ) )
			{
				return _types[s];
			}
			else
			{
				throw new InvalidCastException ("Cannot cast " + s + " to BuildingType: no type found for " + s);
			}
		}

		/// <summary>
		/// Returns false when either side is null, so two nulls count as unequal and != reports
		/// them as different.
		/// </summary>
		public static bool operator == ( MailType a, MailType b )
		{
			if (System.Object.ReferenceEquals(a, null) || System.Object.ReferenceEquals (b, null))
			{
				return false;
			}
			return a.Equals(b);
		}

		/// <summary>
		/// A null string returns false before the lookup; an unregistered string throws instead of
		/// comparing false.
		/// </summary>
		public static bool operator == ( MailType a, string b )
		{
			if (System.Object.ReferenceEquals(a, null) || System.Object.ReferenceEquals (b, null))
			{
				return false;
			}
			if (!_types.ContainsKey(b)) {
				throw new InvalidCastException ("Cannot cast " + b + " to BuildingType: no type found for " + b);
			} else 
			{
				return a.Equals( _types[b] );
			}
		}

		public static bool operator != ( MailType a, MailType b )
		{
			return !(a==b);
		}

		public static bool operator != ( MailType a, string b )
		{
			return !(a==b);
		}
	}

	public class MailTypeConverter : JsonConverter
	{
		public override void WriteJson( JsonWriter writer, object value, JsonSerializer serializer )
		{
			writer.WriteValue(((MailType)value).TypeString);
		}

		public override object ReadJson( JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if ( reader.TokenType == JsonToken.String) {
				var val = (string)reader.Value;
				return (MailType)val;
			}
			
			// Any token other than a string, such as a JSON null, deserializes to null.
			return null;
		}

		public override bool CanConvert( Type objectType )
		{
			return typeof(MailType) == objectType;
		}
	}
}
