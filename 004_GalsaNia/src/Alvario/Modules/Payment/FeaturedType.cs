/*
 * Lists three featured levels, written to JSON by member name through StringEnumConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Alvario.Modules.Payment
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum FeaturedType
    {
        None,
        Featured,
        Special
    }
}
