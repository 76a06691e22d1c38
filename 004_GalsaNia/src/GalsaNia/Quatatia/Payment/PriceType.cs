/*
 * Price kinds serialized by name: Composite, Balance and Product.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Payment
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PriceType
    {
        Composite,
        Balance,
        Product
    }
}
