/*
 * A combat AI behaviour that considers healing when the acting combatant is at or below half
 * health or a living ally is at or below a quarter, and then only with a set chance. Among the
 * heal skills the combatant can afford, an area heal when several allies are hurt ranks first. A
 * single heal on itself at half health or less comes next, then a single heal on the ally with the
 * lowest health fraction.
 */
#region

using System.Collections.Generic;
using System;
using System.Linq;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Combat.Skills.Actions;

#endregion
namespace GalsaNia.Quatatia.Modules.Combat.AI.Behaviours
{
    public class HealBehaviour : BaseCombatAIBehaviour
    {
        private int _chance;
        private Random _rand;

        public HealBehaviour(int chance = 75)
        {
            _chance = chance;
            _rand = new Random();
        }

        protected override bool CheckConditions(ICombatant combatant, IEnumerable<ICombatant> allCombatants)
        {
            var hasHealingToDo = false;
            // Integer division: MaxHealth 101 gives a threshold of 50, so 50 qualifies and 51 does
            // not.
            if (combatant.Data.CurrentHealth <= combatant.Data.MaxHealth/2)
                hasHealingToDo = true;

            // The faction test includes the acting combatant itself, and combatants at 0 health
            // are ignored.
            if (allCombatants.Any(c => c.Data.Faction == combatant.Data.Faction
                                       && c.Data.CurrentHealth > 0
                                       && c.Data.CurrentHealth <= (c.Data.MaxHealth/4)))
                hasHealingToDo = true;

            // Next(0, 100) yields 0 to 99 and the test is <=, so the default chance of 75 passes
            // for 76 of the 100 values.
            return hasHealingToDo && _rand.Next(0, 100) <= _chance;
        }

        protected override AIDecision DetermineNextSkill(ICombatant combatant, IEnumerable<ICombatant> allCombatants)
        {
            // Get all healing skills
            var healingSkills = combatant.GetSkills().Where(s => s.Actions.Any(a => a is BaseHealAction) 
            && s.Costs <= combatant.CurrentEnergy);

            var possibleDecisions = new List<AIDecision>();

            foreach (var skill in healingSkills)
            {
                if (skill.TargetType == TargetType.AreaOfEffect && skill.ValidTargets.Contains(TargetSelection.Allies))
                {
                    // Requires at least two living allies below full health, counting the acting
                    // combatant. Otherwise the skill falls through, and being area-of-effect it
                    // matches no later test.
                    if (skill.Actions.Any(a => a is BaseHealAction && a.Target == SkillActionTarget.Targets)
                        && allCombatants
                            .Count(c => c.Data.Faction == combatant.Data.Faction
                                        && c.Data.CurrentHealth > 0
                                        && c.Data.CurrentHealth < c.Data.MaxHealth) > 1)
                    {
                        possibleDecisions.Add(new AIDecision(skill,
                            allCombatants.Where(c => skill.IsValidTarget(combatant, c)), 3));
                        continue;
                    }
                }

                if (skill.TargetType == TargetType.SingleTarget && skill.ValidTargets.Contains(TargetSelection.Allies))
                {
                    if (skill.Actions.Any(a => a is BaseHealAction && a.Target == SkillActionTarget.Targets))
                    {
                        if (combatant.Data.CurrentHealth <= (combatant.Data.MaxHealth / 2))
                            possibleDecisions.Add(new AIDecision(skill, new List<ICombatant>{combatant}, 2));

                        else
                        {
                            // The float cast keeps the health ratio fractional; with integers
                            // every ally below full health would rank as 0. The acting combatant,
                            // alive in this branch, is itself a candidate.
                            var winner = allCombatants.Where(
                                c => c.Data.Faction == combatant.Data.Faction && c.Data.CurrentHealth > 0).OrderBy(
                                    c => (float) c.Data.CurrentHealth/c.Data.MaxHealth).First();
                            possibleDecisions.Add(new AIDecision(skill, new List<ICombatant> { winner }, 1));
                        }
                        continue;
                    }
                }
            }

            if (possibleDecisions.Count > 0)
                return possibleDecisions.OrderByDescending(d => d.Piority).First();

            return null;
        }
    }
}
