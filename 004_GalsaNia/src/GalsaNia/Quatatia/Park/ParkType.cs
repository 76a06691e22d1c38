/*
 * Park kinds serialized by name: Main, Daily and Tutorial01.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Park
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ParkType
    {
        Main,
        Daily,
        Tutorial01
    }
}
