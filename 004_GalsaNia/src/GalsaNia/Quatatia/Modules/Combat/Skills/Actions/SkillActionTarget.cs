using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Modules.Combat.Skills.Actions
{
    /// <summary>
    /// Who an action affects.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SkillActionTarget
    {
        /// <summary>
        /// Default (The target which is selected on attack)
        /// </summary>
        Targets,
        
        /// <summary>
        /// User (The attackers)
        /// </summary>
        User,

        /// <summary>
        /// The faction of the attacker
        /// </summary>
        UserFaction,
    }
}
