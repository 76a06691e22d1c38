/*
 * Ground kinds are written to JSON as their names through StringEnumConverter, so renaming a
 * member changes the data.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Modules.Grounds
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum GroundType
    {
        Field,
        Building,
        Waterbed,
        None
    }
}
