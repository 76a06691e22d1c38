/*
 * Instance kinds serialized by name: Main, Daily and Friend.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Park
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum InstanceType
    {
        Main,
        Daily,
        Friend
    }
}
