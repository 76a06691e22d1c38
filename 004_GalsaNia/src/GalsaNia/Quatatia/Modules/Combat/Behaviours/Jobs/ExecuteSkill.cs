/*
 * Callback type that carries a skill and the enumerable combatants it targets.
 */
using GalsaNia.Quatatia.Modules.Combat;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Combat.Behaviours.Jobs
{
	public delegate void ExecuteSkill (ICombatSkill skill, IEnumerable<ICombatant> targets);
}
