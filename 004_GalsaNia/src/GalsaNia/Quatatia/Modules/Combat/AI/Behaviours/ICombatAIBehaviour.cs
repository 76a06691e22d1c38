/*
 * Combat AI contract that chooses an AIDecision for one combatant, given all the combatants.
 */
using GalsaNia.Quatatia.Modules.Combat;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Combat.AI.Behaviours
{
	public interface ICombatAIBehaviour
	{
		AIDecision GetNextSkill (ICombatant combatant, IEnumerable<ICombatant> allCombatants);
	}
}
