/*
 * Defines the key strings under which statistics are stored. Helpers build keys for collected and
 * converted products by joining a park type, a category or a product id with a suffix.
 */
namespace GalsaNia.Quatatia.Modules.Statistics {
	using GalsaNia.Quatatia.Modules.Items.Products;
	using GalsaNia.Quatatia.Modules.Villagers;
	using GalsaNia.Quatatia.Park;

	public class StatisticTypes {
        public const string UNKNOWN = "unknown";
        /// <summary>
        /// Constants that begin with an underscore are suffixes that get appended to an id.
        /// Constants without one are complete keys.
        /// </summary>
        public const string TYPE_BUILT = "_built";
        public const string TYPE_PRODUCE = "_produced";
        public const string TYPE_PRODUCTION_START = "_production_start";
        public const string TYPE_PLAYER_DIED = "player_died";
        public const string TYPE_DAILY_MAPS_ENTERED = "daily_maps_entered";
        public const string TYPE_PLANTS_PLANTED = "plants_planted";
        public const string TYPE_ANIMALS_PLACED = "animals_placed";
        public const string TYPE_DAMAGE_RECEIVED = "damage_received";
        public const string TYPE_ANIMALS_FED = "animals_fed";
        public const string TYPE_CAUGHT_RARITY = "_fish_caught";
        public const string TYPE_COMBATS_ENCOUNTERED = "combats_encountered";
        public const string TYPE_COMBATS_WON = "combats_won";
        public const string TYPE_COMBATS_LOST = "combats_lost";
        public const string TYPE_ENEMIES_DEFEATED = "enemies_defeated";

        public const string TYPE_PORTAL_ACCELERATED = "portal_accelerated";
        /// <summary>
        /// These two suffixes are private and are used only through the helper methods below.
        /// </summary>
        private const string TYPE_COLLECT = "_collected";
        private const string TYPE_CONVERTED = "_converted";
        public const string TYPE_UPGRADE = "_upgraded";
        public const string TYPE_UNLOCKED = "_unlocked";

        public const string TYPE_HARVEST_MATERIAL_SUPPLIER = "_material_supplier_harvested";
        public const string TYPE_FISH_CATCHED = "_fish_catched";

        public const string TYPE_CONTAINER_OPENED = "_container_opened";
        public const string TYPE_CONTAINER_WITHOUT_KEY_OPENED = "containers_opened_no_key";
        public const string TYPE_CONTAINER_WITH_KEY_OPENED = "containers_opened_key";

        public const string TYPE_PROVIDER_TASKS_FINISHED = "_tasks_finished";
        public const string TYPE_STATISTIC_SOCIAL_SCREENSHOTS = "social_screenshots";
        public const string TYPE_MAX_INHABITANTS_IN_PARK = "max_inhabitants_in_park";
        /// <summary>
        /// This key ends in an underscore and is meant as a prefix to which a category is appended.
        /// </summary>
        public const string TYPE_PATTERN_CATEGORY_UNLOCKED = "pattern_category_unlocked_";


        /// <summary>
        /// The park type is lowercased, but the product id is not. A park type whose name is Home
        /// with product "apple" gives "home_apple_collected".
        /// </summary>
        public static string getProductCollectedField(string productId, ParkType parkType)
        {
            return parkType.ToString().ToLower() + "_" + productId + TYPE_COLLECT;
        }

        public static string getCategoryCollectedField(ProductCategory category)
        {
            // Passes the lowercased enum name to the string overload, which lowercases it again
            // with no further effect.
            return getCategoryCollectedField(category.ToString().ToLower());
        }

        public static string getCategoryCollectedField(string category)
        {
            // ToString on a string returns the string itself. For example, "Seeds" becomes
            // "category_seeds_collected".
            return "category_" + category.ToString().ToLower() + TYPE_COLLECT;
        }

        public static string getProductConvertedField(string productId)
        {
            // The product id is used as is. For example, "wood" becomes "wood_converted".
            return productId + TYPE_CONVERTED;
        }
	}
}
