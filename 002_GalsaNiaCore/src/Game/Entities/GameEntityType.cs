/*
 * A string-keyed entity type with a global registry. Each constructed instance registers its
 * string in a static dictionary, so only one instance per string can exist, and an explicit cast
 * turns a registered string back into that instance. Equality and hashing use the string, so
 * instances work as dictionary keys.
 */
using System;
using System.Collections.Generic;

namespace GalsaNia.Core.Game.Entities
{
    public class GameEntityType
    {
        public string TypeString { get; private set; }

        protected GameEntityType(string type)
        {
            TypeString = type;
            // A duplicate string throws InvalidOperationException before registration, so the
            // registry keeps the first instance.
            if (_types.ContainsKey(type))
                throw new InvalidOperationException("GameEntityType " + type + " already exists!");
            _types.Add(type, this);
        }

        public override string ToString()
        {
            return TypeString;
        }

        public override bool Equals(object obj)
        {
            if (obj is GameEntityType)
            {
                var otherType = (GameEntityType)obj;
                if (otherType.TypeString != null && otherType.TypeString.Equals(TypeString))
                    return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return TypeString.GetHashCode();
        }

        private static Dictionary<string, GameEntityType> _types = new Dictionary<string, GameEntityType>();

        public static explicit operator GameEntityType(string s)
        {
            // Unknown strings throw instead of creating a new type, so types must be constructed
            // before they can be cast.
            if (!_types.ContainsKey(s))
                throw new InvalidCastException("Cannot cast " + s + " to GameEntityType!");
            return _types[s];
        }

        public static implicit operator string(GameEntityType g)
        {
            return g.TypeString;
        }
    }
}
