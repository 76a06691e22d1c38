/*
 * Callback type that carries one chosen ICombatSkill and a single ICombatant target.
 */
using GalsaNia.Quatatia.Modules.Combat.Skills;

namespace GalsaNia.Quatatia.Modules.Combat.Messages
{
	public delegate void OnSkillAndTargetSelected (ICombatSkill skill, ICombatant target);
}
