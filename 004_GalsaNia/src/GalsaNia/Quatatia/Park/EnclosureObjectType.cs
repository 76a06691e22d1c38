/*
 * A fixed registry of the five named enclosure object types. The static constructor creates each
 * one once and stores it in a dictionary keyed by its string. The implicit conversion from string
 * hands back those shared instances. Equality compares type strings, so two instances with the
 * same string count as equal. The string overload of == compares against the raw text without any
 * lookup.
 */
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Park
{
    public class EnclosureObjectType 
    {
        /// <summary>
        /// Filled only by Add, and only while the static constructor runs; Dictionary.Add throws on
        /// a duplicate key, so each string can be registered once.
        /// </summary>
        private static Dictionary<string, EnclosureObjectType> _types;

        static EnclosureObjectType()
        {
            _types = new Dictionary<string, EnclosureObjectType>();
            DRINKING = Add("drinking");
            FEEDING = Add("feeding");
            TOY = Add("toy");
            WATERHOLE = Add("waterhole");
            LAIR = Add("lair");
        }

        public static EnclosureObjectType DRINKING { get; private set; }
        public static EnclosureObjectType FEEDING { get; private set; }
        public static EnclosureObjectType TOY { get; private set; }
        public static EnclosureObjectType WATERHOLE { get; private set; }
        public static EnclosureObjectType LAIR { get; private set; }

        public string TypeString { get; private set; }

        private EnclosureObjectType(string type)
        {
            this.TypeString = type;
        }

        protected static EnclosureObjectType Add(string type)
        {
            EnclosureObjectType et = new EnclosureObjectType(type);
            _types.Add(type, et);
            return et;
        }

        public override bool Equals(object obj)
        {
            // Any non-EnclosureObjectType argument, null included, falls through to false.
            if (obj is EnclosureObjectType)
            {
                EnclosureObjectType o = (EnclosureObjectType)obj;
                // string.Equals is ordinal and case-sensitive, so "Toy" does not equal TOY.
                if (o.TypeString != null && o.TypeString.Equals(this.TypeString))
                    return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Hashes the same string Equals compares, so equal instances hash alike as dictionary
            // keys.
            return this.TypeString.GetHashCode();
        }



        public static implicit operator EnclosureObjectType(string s)
        {
            // Only the five registered strings convert; "lair" gives LAIR, while "cave" throws
            // InvalidCastException. A null string makes ContainsKey throw ArgumentNullException
            // instead.
            if (_types.ContainsKey(s))
                return _types[s];
            else
                throw new InvalidCastException("Cannot cast " + s + " to EnclosureObjectType: no type found for " + s);
        }

        /// <summary>
        /// A null on one side only gives false; two nulls compare equal.
        /// </summary>
        public static bool operator ==(EnclosureObjectType a, EnclosureObjectType b)
        {
            if ((object)a == null && (object)b == null)
                return true;
            if ((object)a == null || (object)b == null)
                return false;

            return a.Equals(b);
        }

        public static bool operator ==(EnclosureObjectType a, string b)
        {
            if ((object)a == null && b == null)
                return true;
            if ((object)a == null || b == null)
                return false;

            // Compares the raw string with no registry lookup, so TOY == "toy" is true and TOY ==
            // "cave" is simply false rather than throwing.
            return a.TypeString.Equals(b);
        }

        public static bool operator !=(EnclosureObjectType a, EnclosureObjectType b)
        {
            return !(a == b);
        }

        public static bool operator !=(EnclosureObjectType a, string b)
        {
            return !(a == b);
        }
    }
}
