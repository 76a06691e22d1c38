/*
 * Base for damage skills: the damage is computed once from the user and the same amount goes to
 * every target. Only combatants with health above zero are valid targets.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Combat.Skills.Actions
{
    public abstract class BaseDealDamageAction : VOSkillAction
    {
        /// <summary>
        /// Raw damage before the target applies it through ReceiveDamage.
        /// </summary>
        public abstract int GetBaseDamage(ICombatant user);
        
        public override bool IsValidTarget(ICombatant target)
        {
            return target.Data.CurrentHealth > 0;
        }

        public override void Execute(ICombatant user, IEnumerable<ICombatant> targets, ICombatSkill skill)
        {
            int baseDamage = GetBaseDamage(user);

            foreach (ICombatant combatant in targets)
            {
                combatant.ReceiveDamage(baseDamage);
            }
        }
    }
}
