/*
 * Single-target or area-of-effect targeting, serialized to JSON by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Modules.Combat.Skills
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TargetType
    {
        SingleTarget,
        AreaOfEffect
    }
}
