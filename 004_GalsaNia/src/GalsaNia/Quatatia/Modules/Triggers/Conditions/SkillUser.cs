/*
 * Skill users serialized by name: Player, Advisor and Enemy.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SkillUser
    {
        Player,
        Advisor,
        Enemy
    }
}
