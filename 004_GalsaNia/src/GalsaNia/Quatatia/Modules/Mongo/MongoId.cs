/*
 * Wraps a string id whose equality and hash use that string, with implicit conversions from string
 * and int and to string. CreateNew builds a new 12-byte id and renders it as 24 lowercase hex
 * characters. Its bytes are a 4-byte time value, 3 bytes folded from the device identifier, 2
 * bytes folded from a random number, and 3 bytes of a shared counter. MongoIdConverter writes ids
 * to JSON as plain strings. It reads a string, an integer, or an object holding a "$id" or "oid"
 * property. MongoIdTypeConverter gives the same string conversion to TypeDescriptor users.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using Newtonsoft.Json;
using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.Modules.Mongo
{
	/// <summary>
	/// A class representing a MongoDB ObjectId.
	/// </summary>
	[Serializable]
	[JsonConverter(typeof(MongoIdConverter))]
	[JsonObject]
    [TypeConverter(typeof(MongoIdTypeConverter))]
    public class MongoId
    {
        #region static

        /// <summary>
        /// Shared source for the two random bytes at positions 7 and 8 of each new id.
        /// </summary>
        private static readonly Random _random = new Random();

        /// <summary>
        /// Int32.MinValue marks the counter as not yet seeded; GetNext3ByteCount seeds it on first
        /// use.
        /// </summary>
        private static int _threeByteCounter = Int32.MinValue;

        #endregion

        #region members

        /// <summary>
        /// Stays null for ids made with the parameterless constructor.
        /// </summary>
        private readonly string _value;

        #endregion

        #region init

        public MongoId() { }

        public MongoId(string value)
        {
            _value = value;
        }

        #endregion

        public string Value { get { return _value; } }

        #region overrides

        public override string ToString() { return _value; }

        #endregion

        public override bool Equals(object obj)
        {
            // Both branches compare the string values, so an id equals another id or a plain
            // string with the same text.
            if (obj is MongoId) return this == (string) (MongoId) obj;
            if (obj is string) return this == (string) obj;
            return false;
        }

        /// <summary>
        /// Hashing the same string that Equals compares keeps equal ids in the same hash bucket.
        /// </summary>
        public override int GetHashCode() { return Value.GetHashCode(); }

        #region static methods

        public static MongoId CreateNew()
        {
            // 
            // 12 BYTE MONGODB ID::
            // 0123 - timestamp
            // 456 - hash of the machine id
            // 7-8 - pid
            // 9-11 - increment
            // 

            var epoch = DateUtils.GetTime() / 1000;
            var time = (int)epoch;
            // The int becomes 4 bytes in the platform's byte order, which fill positions 0 to 3 of
            // the id.
            byte[] byteTime = BitConverter.GetBytes(time);

            var machineId = UnityEngine.SystemInfo.deviceUniqueIdentifier;
            byte[] byteMachineId = Encoding.UTF8.GetBytes(machineId);
            // Folds the identifier's bytes into the first three by XOR at index i % 3; for five
            // bytes b0..b4 the result is b0^b3, b1^b4, b2.
            for (int i = 3; i < byteMachineId.Length; i++)
            {
	            byteMachineId[i%3] ^= byteMachineId[i];
            }

            var pid = _random.Next();
            byte[] bytePId = BitConverter.GetBytes(pid);
            // Folds the 4 random bytes into 2 the same way, giving b0^b2 and b1^b3.
            for (int i = 2; i < bytePId.Length; i++)
            {
	            bytePId[i%2] ^= bytePId[i];
            }
            
            var increment = GetNext3ByteCount();
            // Only the lowest three bytes of the counter's byte form are copied into positions 9
            // to 11.
            byte[] byteIncrement = BitConverter.GetBytes(increment);

            byte[] final = new byte[12];
            byteTime.CopyTo(final, 0);
            final[4] = byteMachineId[0];
            final[5] = byteMachineId[1];
            final[6] = byteMachineId[2];
            final[7] = bytePId[0];
            final[8] = bytePId[1];
            final[9] = byteIncrement[0];
            final[10] = byteIncrement[1];
            final[11] = byteIncrement[2];

            // BitConverter.ToString gives upper-case pairs joined by dashes; removing the dashes
            // and lowering gives 24 hex characters.
            var hex = BitConverter.ToString(final).Replace("-", string.Empty).ToLower();

            return new MongoId(hex);
        }

        private static int GetNext3ByteCount()
        {
            // maxValue is 16777215 and minValue -16777215; the seed falls in [minValue, maxValue)
            // and each call adds one, wrapping to minValue on reaching maxValue. Negative values
            // still give three low bytes from their two's-complement form.
            int maxValue = (int) Math.Pow(2, 24) - 1;
            int minValue = maxValue*-1;
            if (_threeByteCounter == Int32.MinValue)
                _threeByteCounter = UnityEngine.Random.Range(minValue, maxValue);

            _threeByteCounter += 1;
            if (_threeByteCounter >= maxValue)
            {
                _threeByteCounter = minValue;
            }

            return _threeByteCounter;
        }

        #endregion

        #region cast and conversion operators

        public static implicit operator string(MongoId id)
        {
            // Converting a null id to string throws rather than yielding null.
            if (id == null) throw new System.ArgumentNullException("id");

            return id.Value;
        }

        public static implicit operator MongoId(string id) { return new MongoId(id); }

        /// <summary>
        /// Uses the invariant culture, so 42 always becomes "42".
        /// </summary>
        public static implicit operator MongoId(int id) { return new MongoId(id.ToString(CultureInfo.InvariantCulture)); }

        #endregion

        #region operators

        public static bool operator ==(MongoId id, string value)
        {
            // The object casts force reference comparison, avoiding a recursive call into this
            // operator; two nulls compare equal, and one null does not.
            if ((object) id == null && value == null) return true;

            if ((object) id == null ||
                value == null) return false;

            return id.Value == value;
        }

        public static bool operator !=(MongoId id, string value) { return !(id == value); }

        #endregion
    }

    public class MongoIdConverter : Newtonsoft.Json.JsonConverter
    {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
        {
            // Note we are matching a simple string. It could also be serialized to an embedded object
            // { "Tag":"...", "Id":"..." }
            writer.WriteValue(((MongoId)value).Value);
        }

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            // String and integer tokens both become ids from their text; the integer 42 becomes
            // "42".
            if (reader.TokenType == Newtonsoft.Json.JsonToken.String)
            {
                var s = (string)reader.Value;
                return (MongoId)s;
            }

			if (reader.TokenType == Newtonsoft.Json.JsonToken.Integer)
            {
                var s = reader.Value.ToString();
                return (MongoId)s;
            }

            // Reads tokens until the object's EndObject, remembering the last property name; a
            // string or integer value under "$id" or "oid" becomes the id, a later match replaces
            // an earlier one, and null is returned when neither appears.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
            {
                MongoId m = null;
                string propertyName = string.Empty;
                while (reader.Read())
                {
                    // Start and end tokens carry no value, so the EndObject check sits outside
                    // this block.
                    if (reader.Value != null)
                    {
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            propertyName = reader.Value.ToString();
                        }

                        if (reader.TokenType == Newtonsoft.Json.JsonToken.String || reader.TokenType == Newtonsoft.Json.JsonToken.Integer)
                        {
                            if (propertyName == "$id")
                            {
                                m = new MongoId(reader.Value.ToString());
                            }
                            if (propertyName == "oid")
                            { 
                                m = new MongoId(reader.Value.ToString());
                            }
                        }
                    }
                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                    {
                        return m;
                    }
                }

            }
            // Any other token type, such as a JSON null, yields null.
            return null;
        }

        public override bool CanConvert(Type objectType) { return typeof(MongoId) == objectType; }
    }

    public class MongoIdTypeConverter : StringConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Strings become ids directly; other sources fall back to the base StringConverter
            // behaviour.
            if (value is string) return new MongoId((string) value);
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof (string) && value is MongoId)
                return ((MongoId) value).Value;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
