/*
 * Categories for payment items, written to JSON by their lowercase member names through
 * StringEnumConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Alvario.Modules.Payment
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PaymentItemCategory
    {
        common,
        starter,
        special,
        deprecated
    }
}
