/*
 * Gives a combatant a chance-gated attack choice. CheckConditions rolls against the configured
 * chance. DetermineNextSkill then scores every affordable damaging skill aimed at enemies and
 * returns the one with the highest score. An area skill scores its target count times its summed
 * base damage. A single-target skill scores its damage alone and prefers a living target that the
 * hit would finish. When no skill yields a decision, the result is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Combat.Skills.Actions;

namespace GalsaNia.Quatatia.Modules.Combat.AI.Behaviours
{
    public class SkillAttackBehaviour : BaseCombatAIBehaviour
    {
        private Random _random;
        /// <summary>
        /// Compared against a draw from 0 to 99, so a value of 100 or more makes the check pass
        /// every time.
        /// </summary>
        private int _chance;

        public SkillAttackBehaviour(int chance)
        {
            _random = new Random();
            _chance = chance;
        }

        protected override bool CheckConditions(ICombatant combatant, IEnumerable<ICombatant> allCombatants)
        {
            // Passes when the draw is at most _chance: with 30, draws 0 through 30 pass, which is
            // 31 of 100.
            return _random.Next(0, 100) <= _chance;
        }

        protected override AIDecision DetermineNextSkill(ICombatant combatant, IEnumerable<ICombatant> allCombatants)
        {
            // Find all 'attack' skills.
            IEnumerable<ICombatSkill> attackSkills = combatant.GetSkills().Where(s => s.Actions.Any(a => (a as BaseDealDamageAction != null) && (a.Target == SkillActionTarget.Targets)) && s.ValidTargets.Contains(TargetSelection.Enemies) && (s.Costs <= combatant.CurrentEnergy));
            
            // Holds one scored decision per usable skill. A skill counts as usable when it has a
            // damage action hitting its targets, lists Enemies as valid and costs no more than the
            // user's current energy.
            List<AIDecision> attackDecisions = new List<AIDecision>();
            foreach (ICombatSkill attackSkill in attackSkills)
            {
                if (attackSkill.TargetType == TargetType.AreaOfEffect)
                {
                    // Find all valid targets.
                    IEnumerable<ICombatant> validTargets = allCombatants.Where(c => attackSkill.IsValidTarget(combatant, c) && (c.Data.CurrentHealth > 0));
                    // Calc Damage.
                    int damage = CalcDamage(combatant, attackSkill);

                    // Create Decision
                    int piority = validTargets.Count() * damage;
                    // Example: 3 living valid targets and 20 damage give 60, which outranks a
                    // single-target skill dealing 50.
                    attackDecisions.Add(new AIDecision(attackSkill, validTargets, piority));
                }
                else if (attackSkill.TargetType == TargetType.SingleTarget)
                {
                    // Calc Damage.
                    int damage = CalcDamage(combatant, attackSkill);

                    // Find all valid targets.
                    IEnumerable<ICombatant> validTargets = allCombatants.Where(c => attackSkill.IsValidTarget(combatant, c) && (c.Data.CurrentHealth > 0));

                    // Attack just based on damage
                    ICombatant target = validTargets.FirstOrDefault(t => t.Data.CurrentHealth <= damage);
                    // When no target can be finished off, a random one is picked. If there is no
                    // valid target, the skill is skipped.
                    if (target == null)
                    {
                        // The finishing-blow search above takes the first match in enumeration
                        // order, not the weakest target. This fallback orders by a fresh random
                        // key per element.
                        target = validTargets.OrderBy(t =>  _random.Next(0, 100)).FirstOrDefault();
                    }
                    if (target == null)
                    {
                        continue;
                    }

                    // Create Decision.
                    attackDecisions.Add(new AIDecision(attackSkill, new ICombatant[] { target }, damage));
                }
            }

            if (attackDecisions.Count > 0)
            {
                // OrderByDescending is stable, so on equal scores the skill listed earlier by
                // GetSkills wins.
                return attackDecisions.OrderByDescending(d => d.Piority).First();
            }

            return null;
        }

        private static int CalcDamage(ICombatant combatant, ICombatSkill attackSkill)
        {
            // Sums GetBaseDamage over the skill's damage actions and counts every other action as
            // 0; damage actions of 12 and 8 give 20.
            return attackSkill.Actions.Sum(a => ((a is BaseDealDamageAction) ? (a as BaseDealDamageAction).GetBaseDamage(combatant) : 0));
        }
    }
}
