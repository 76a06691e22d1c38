/*
 * Comparison kinds written to JSON by name: GreaterThan and LessThan.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CompareType
    {
        GreaterThan,
        LessThan
    }
}
