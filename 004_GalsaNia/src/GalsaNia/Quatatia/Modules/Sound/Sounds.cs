/*
 * Names of sound resources used by game code. They are passed to the sound manager, which looks
 * them up in the repository or loads them.
 */
namespace GalsaNia.Quatatia.Modules.Sound 
{
    internal class Sounds 
    {
        /// <summary>
        /// Each value must match a resource name exactly, because lookup and loading are keyed by
        /// this string.
        /// </summary>
        public const string CLICK = "button_01_sound";
        public const string ACCELERATE_BUILDING = "haemmern_sound";
        public const string COLLECT_MONEY = "kaching_sound";

        public const string CARD_TURN = "card_turn_2_sound";
        public const string CARDS_PLACE = "cards_place_sound";


        public const string REMOVE_WASTE = "fegen_sound";
        public const string HANDLE_WATER = "giessen_sound";
        public const string HANDLE_TOILET = "klospuelung_sound";
        public const string PLACE_BUILDING = "gebaeude_platzieren_sound";

        public const string PLACE_PLANT = "pflanze_platzieren_sound";


        public const string EMPTY_DUSTBIN = "muelleimer_sound";

    }
}
