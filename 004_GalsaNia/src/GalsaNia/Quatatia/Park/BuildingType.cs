/*
 * A closed set of building types, built as static singletons in the static constructor and
 * registered by their string in a private dictionary. Strings convert implicitly to the registered
 * instance, and equality compares the type strings. Both the conversion and a comparison against a
 * string throw InvalidCastException for an unregistered string.
 */
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Park
{
    
	[System.Serializable]
	public class BuildingType
	{
        public static BuildingType PRODUCTION { get; private set; }
        public static BuildingType RESEARCH { get; private set; }
        public static BuildingType GATHERING { get; private set; }
        public static BuildingType HOUSE { get; private set; }
        public static BuildingType EXTENSION { get; private set; }
        public static BuildingType STORAGE { get; private set; }
        public static BuildingType POPULATION { get; private set; }        
        public static BuildingType OTHER { get; private set; }
        public static BuildingType GAMBLE { get; private set; }
        public static BuildingType PLAYER { get; private set; }
        public static BuildingType NPC { get; private set; }
        public static BuildingType DWARF_DWELLING { get; private set; }
        
        public string TypeString { get; private set; }
		
		/// <summary>
		/// Filled only by Add during static construction; a second Add of the same string would
		/// throw from Dictionary.Add.
		/// </summary>
		private static readonly Dictionary<string, BuildingType> _types;
        

        private BuildingType(string type)
        {
            TypeString = type;
        }

		static BuildingType()		
		{
            _types = new Dictionary<string, BuildingType>();

            PRODUCTION = Add("production");
            RESEARCH = Add("research");
            GATHERING = Add("gathering");
            HOUSE = Add("house");
            EXTENSION = Add("extension");
            OTHER = Add("other");
            POPULATION = Add("population");
            STORAGE = Add("storage");
		    PLAYER = Add("player");
            NPC = Add("npc");
            GAMBLE = Add("gamble");
		    DWARF_DWELLING = Add("dwarf_dwelling");
		}
	   
        protected static BuildingType Add(string type) {
		    BuildingType result = new BuildingType(type);
            _types.Add(type, result);

            return result;
        }

	    public override bool Equals(object obj)
	    {
	        var value = obj as BuildingType;
            
            if (value != null && value.TypeString != null && value.TypeString.Equals(TypeString))
	        {
	            return true;
	        }

            return false;
	    }
	    /// <summary>
	    /// Hashes the same string that Equals compares, so equal instances land in the same hash
	    /// bucket.
	    /// </summary>
	    public override int GetHashCode()
	    {
	        return TypeString.GetHashCode();
	    }
        /// <summary>
        /// Returns the shared instance, so "house" yields the same object as HOUSE. A null string
        /// throws ArgumentNullException from ContainsKey before the custom message is reached.
        /// </summary>
        public static implicit operator BuildingType(string s)
        {
            if (_types.ContainsKey(s))
            {
                return _types[s];
            }

            throw new InvalidCastException("Cannot cast " + s + " to BuildingType: no type found for " + s);
        }
	    public static bool operator ==(BuildingType a, BuildingType b)
	    {
            // Null equals only null, so a == null is true exactly when a is
            // null.
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
	        {
	            return ReferenceEquals(a, b);
	        }

	        return a.Equals(b);
	    }
	    /// <summary>
	    /// Unlike the implicit cast, this returns false for a null string or null instance before
	    /// the lookup, but any other unknown string, such as "farm", still throws.
	    /// </summary>
	    public static bool operator ==(BuildingType a, string b)
	    {
            if (ReferenceEquals(a, null) || b == null)
            {
                return false;
            }

            if (!_types.ContainsKey(b))
            {
                throw new InvalidCastException("Cannot cast " + b + " to BuildingType: no type found for " + b);
            }

	        return a.Equals(_types[b]);
	    }

	    public static bool operator !=(BuildingType a, BuildingType b)
	    {
	        return !(a == b);
	    }
	    /// <summary>
	    /// Inherits the throw for unknown strings, so != with an unregistered string throws rather
	    /// than returning true.
	    /// </summary>
	    public static bool operator !=(BuildingType a, string b)
	    {
	        return !(a == b);
	    }
	}
}
