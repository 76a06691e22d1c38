/*
 * Skill usage kinds with the values 0 to 2, serialized to JSON by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Modules.Combat.Skills
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CombatSkillUsageType
    {
        MeleeAttack = 0,
        UseItem = 1,
        Magic = 2
    }
}
