/*
 * Icon name strings for notifications and popups, so code refers to them by constant instead of by
 * literal, plus a mapping from Currency to its icon name. Several constants share a value: ERROR,
 * DISCONNECT, INSUFFICIENT_BALANCE and INVENTORY_FULL are equal, and so are DEFAULT and SUCCESS,
 * so code cannot tell these apart at runtime. ShowErrorMessage uses ERROR as its popup icon.
 */
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Notifications
{
    public static class Icons
    {
        public const string DEFAULT = "success";

        /// <summary>
        /// Because these are const, their values are copied into the calling code at compile time;
        /// changing one requires rebuilding every assembly that uses it.
        /// </summary>
        public const string CURRENCY_PREMIUM = "icon_currency_premium";
        public const string ERROR = "fehlt";
        public const string DISCONNECT = "fehlt";
        public const string INSUFFICIENT_BALANCE = "fehlt";
        public const string INVENTORY_FULL = "fehlt";
        public const string CURRENCY_DEFAULT = "icon_currency_default";
        public const string PRODUCTION = "produktionsfenster";
        public const string PRODUCTION_FINISH = "produktion_fertig";
        public const string PRODUCTION_CANCEL = "beenden";
        public const string SUCCESS = "success";
        public const string XP = "char_star";
        public const string TASK_NEW = "quest";
        public const string TASK_DONE = "quest_abgeben";
        public const string MAGNIFYING_GLASS = "durchsuchen";
        public const string HEART = "char_heart";
        public const string ENERGY = "blue_bolt_small";
        public const string BACK = "zurueck";
        public const string FAREWELL = "verabschieden";
        public const string TALK = "bereden";

        public const string FOLLOWER_FOLLOW = "follow_me";
        public const string FOLLOWER_GO_HOME = "do_not_follow_me";

        public const string LEVER = "icon_lever";
        public const string LEVER_GOLD = "icon_lever_gold";

        public const string ICON_CLOCK = "icon_clock";
        public const string ICON_GAMBLE = "icon_gamble_chest";

        public const string SINGLE_TARGET = "single_target";
        public const string AREA_OF_EFFECT = "aoe";

        public const string CHARACTER_ADVISOR = "icon_char_advisor";
        public const string CHARACTER_MALE = "icon_maincharakter-male";
        public const string CHARACTER_FEMALE = "icon_maincharakter-female";
        public const string SUNSTONE = "icon_sunstone";

        //Review UI -> Level of Satisfaction
        public const string HALF_STAR = "halfstar";
        /// <summary>
        /// The star constants are told apart only by these string values, so swapping two values
        /// swaps the shown icons.
        /// </summary>
        public const string FULL_STAR = "freundschaftsstern01";
        public const string EMPTY_STAR = "freundschaftsstern02";

        public const string HALF_STAR_RIGHT = "freundschaftsstern03";
        public const string HALF_STAR_LEFT = "freundschaftsstern04";

        public const string FRIEND_INVITE = "icon_hands";
        public const string FRIEND_REMOVE = "freundschaftkündigen";

        /// <summary>
        /// Any Currency other than Default or Premium falls back to the default currency icon, so
        /// the method never returns null.
        /// </summary>
        public static string GetIconForCurrency(Currency currency)
        {
            switch (currency)
            {
                case Currency.Default:
                    return CURRENCY_DEFAULT;
                case Currency.Premium:
                    return CURRENCY_PREMIUM;
                default:
                    return CURRENCY_DEFAULT;
            }
        }
    }
}
