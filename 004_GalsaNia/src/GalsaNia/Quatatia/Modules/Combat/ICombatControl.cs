/*
 * Combat control contract that applies integer damage or healing to a set of targets, with each
 * call passing an ICombatSkill.
 */
using GalsaNia.Quatatia.Modules.Combat.Skills;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Combat
{
	public interface ICombatControl
	{
		void ApplyDamage(IEnumerable<ICombatant> targets, int damage, ICombatSkill skill);
		void ApplyHeal(IEnumerable<ICombatant> targets, int heal, ICombatSkill skill);
	}
}
