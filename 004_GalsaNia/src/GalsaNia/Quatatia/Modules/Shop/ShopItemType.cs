/*
 * StringEnumConverter writes Reward and Product as names, so renaming a member changes the JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Modules.Shop
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ShopItemType
    {
        Reward,
        Product,
    }
}
