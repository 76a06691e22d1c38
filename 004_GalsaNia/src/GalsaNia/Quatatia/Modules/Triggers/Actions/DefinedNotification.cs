/*
 * Named notifications, written to and read from JSON by member name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DefinedNotification
    {
        FacebookLike,
        ShopRate,
        SpecialOffers
    }
}
