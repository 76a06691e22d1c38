/*
 * Declares the park's entity types as static instances built from strings, and finds them again by
 * reflection over its own public properties. The strings for buildings, containers and decoration
 * equal the resource prefixes the factories use for sprite names. Both the lookup by string and
 * the list of all types read each property value through ToString.
 */
using GalsaNia.Core.Game.Entities;
using System.Reflection;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Park
{
    [System.Serializable]
    public class GameEntityTypeStone : GameEntityType
    {
        /// <summary>
        /// The constructor is protected, so instances come only from the static constructor here or
        /// from subclasses.
        /// </summary>
        protected GameEntityTypeStone(string type) : base(type) { }
        public static GameEntityType ANIMALS { get; private set; }
        public static GameEntityType BUILDINGS { get; private set; }
        public static GameEntityType CONSTRUCTIONS { get; private set; }
        public static GameEntityType DECORATIONS { get; private set; }
        public static GameEntityType ENCLOSURES { get; private set; }
        public static GameEntityType MATERIAL_SUPPLIER { get; private set; }
        public static GameEntityType PLANT { get; private set; }
        public static GameEntityType VILLAGERS { get; private set; }
        public static GameEntityType ENEMIES { get; private set; }
        public static GameEntityType CONTAINERS { get; private set; }
        public static GameEntityType GROUNDS { get; private set; }
        public static GameEntityType FISHING_SPOTS { get; private set; }
        public static GameEntityType PUZZLES { get; private set; }
        public static GameEntityType FOLLOWER { get; private set; }
        public static GameEntityType PORTALS { get; private set; }
        public static GameEntityType BARRICADES { get; private set; }




        static GameEntityTypeStone()
        {
            // The strings passed here differ from the property names, for example DECORATIONS gets
            // decoration and FISHING_SPOTS gets fishingspots.
            ANIMALS = new GameEntityTypeStone("animals");
            BUILDINGS = new GameEntityTypeStone("buildings");
            DECORATIONS = new GameEntityTypeStone("decoration");
            ENCLOSURES = new GameEntityTypeStone("enclosures");
            MATERIAL_SUPPLIER = new GameEntityTypeStone("materialSupplier");
            CONSTRUCTIONS = new GameEntityTypeStone("constructions");
            PLANT = new GameEntityTypeStone("plant");
            VILLAGERS = new GameEntityTypeStone("villagers");
            ENEMIES = new GameEntityTypeStone("enemies");
            CONTAINERS = new GameEntityTypeStone("containers");
            GROUNDS = new GameEntityTypeStone("grounds");
            FISHING_SPOTS = new GameEntityTypeStone("fishingspots");
            PUZZLES = new GameEntityTypeStone("puzzles");
            FOLLOWER = new GameEntityTypeStone("follower");
            PORTALS = new GameEntityTypeStone("portals");
            BARRICADES = new GameEntityTypeStone("barricades");
        }

        public static GameEntityType GetGameEntityType(string s)
        {
            // Walks the public properties and returns the first whose value's ToString equals s,
            // cast to GameEntityTypeStone; with no match it returns null.
            foreach (PropertyInfo prop in typeof(GameEntityTypeStone).GetProperties())
            {
                if (prop.GetValue(null, null).ToString() == s)
                {
                    return (GameEntityTypeStone)prop.GetValue(null, null);
                }
            }
            return null;
        }

        public static List<string> GetAllTypes()
        {
            List<string> list = new List<string>();
            foreach (PropertyInfo prop in typeof(GameEntityTypeStone).GetProperties())
            {
                // Only properties typed as GameEntityType are listed, which covers each static
                // type property declared above.
                if (prop.PropertyType == typeof(GameEntityType))
                {
                    list.Add(prop.GetValue(null, null).ToString());
                }
            }
            return list;
        }
    }
}
