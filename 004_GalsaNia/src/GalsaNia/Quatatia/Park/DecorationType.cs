/*
 * Keeps a fixed set of decoration kinds as shared instances, each identified by a string. The
 * static constructor registers each kind in a string-keyed map, and the implicit conversion turns
 * a string back into its registered instance. Equality and hashing both go by that string, so an
 * instance and its string compare equal.
 */
using System.Collections.Generic;
using System;

namespace GalsaNia.Quatatia.Park
{
    [Serializable]
    public class DecorationType
    {
        public static DecorationType PLANT { get; private set; }
        public static DecorationType OBJECT { get; private set; }
        /// <summary>
        /// Field initializers run before the static constructor body, so this map already exists
        /// when Add is called from it.
        /// </summary>
        private static Dictionary<string, DecorationType> _types = new Dictionary<string, DecorationType>();
        public string TypeString { get; private set; }

        private DecorationType(string type)
        {
            TypeString = type;
        }

        static DecorationType()
        {
            PLANT = Add("plant");
            OBJECT = Add("object");
        }

        /// <summary>
        /// Dictionary.Add throws on a string that is already registered, so each string maps to
        /// exactly one instance.
        /// </summary>
        protected static DecorationType Add(string type)
        {
            DecorationType decoType = new DecorationType(type);
            _types.Add(type, decoType);

            return decoType;
        }

        public override bool Equals(object obj)
        {
            if (obj is DecorationType)
            {
                var type = (DecorationType)obj;
                if (type.TypeString != null && type.TypeString.Equals(TypeString))
                {
                    return true;
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            return TypeString.GetHashCode();
        }

        /// <summary>
        /// An unregistered string throws InvalidCastException instead of returning null.
        /// </summary>
        public static implicit operator DecorationType(string s)
        {
            if (_types.ContainsKey(s))
            {
                return _types[s];
            }
            throw new InvalidCastException("Cannot cast " + s + " to BuildingType: no type found for " + s);
        }


        public static bool operator ==(DecorationType a, DecorationType b)
        {
            // Two null operands are equal; a single null operand gives false.
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return ReferenceEquals(a, b);

            return a.Equals(b);
        }

        /// <summary>
        /// Returns false if either side is null. Otherwise the string goes through the implicit
        /// conversion, so PLANT == "plant" is true, PLANT == "object" is false, and an unregistered
        /// string throws.
        /// </summary>
        public static bool operator ==(DecorationType a, string b)
        {
            if (ReferenceEquals(a, null) || b == null)
                return false;

            return a.Equals((DecorationType)b);
        }

        public static bool operator !=(DecorationType a, DecorationType b)
        {
            return !(a == b);
        }

        public static bool operator !=(DecorationType a, string b)
        {
            return !(a == b);
        }
    }
}
