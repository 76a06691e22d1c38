/*
 * Skill action contract converted to and from JSON through ISkillActionConverter. It exposes a
 * type string, a SkillActionTarget, UI data, an Execute over the user, targets and skill, and a
 * validity check for a single target.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Combat.Skills.Actions
{
    [JsonConverter(typeof(ISkillActionConverter))]
    public interface ISkillAction
    {
        string Type { get; }

        SkillActionTarget Target { get; }
        
        SkillActionUIData GetUIData();
        
        void Execute(ICombatant user, IEnumerable<ICombatant> targets, ICombatSkill skill);

        bool IsValidTarget(ICombatant target);
    }
}
