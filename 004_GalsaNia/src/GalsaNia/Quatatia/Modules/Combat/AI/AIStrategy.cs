/*
 * Picks a combatant's next action by asking its behaviours in the order they were added and
 * returning the first non-null decision. If every behaviour declines, it falls back to the skill
 * manager's base skill on a randomly chosen valid target.
 */
#region

using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Modules.Combat;
using GalsaNia.Quatatia.Modules.Combat.AI.Behaviours;
using GalsaNia.Quatatia.Modules.Combat.Skills;

#endregion

namespace GalsaNia.Quatatia.Modules.Combat.AI
{
    public class AIStrategy
    {
        //================================================================================
        // Private Fields
        //================================================================================
        private ISkillManager _skillManager;

        /// <summary>
        /// Insertion order is precedence: an earlier behaviour wins whenever it returns a decision,
        /// and later ones are not asked.
        /// </summary>
        private readonly List<ICombatAIBehaviour> _behaviours = new List<ICombatAIBehaviour>(); 

        //================================================================================
        // Constructors
        //================================================================================
        public AIStrategy(ISkillManager skillManager)
        {
            _skillManager = skillManager;
        }

        //================================================================================
        // Methods
        //================================================================================
        public void AddBehaviour(ICombatAIBehaviour behaviour)
        {
            _behaviours.Add(behaviour);
        }

        public AIDecision GetNextSkill(ICombatant combatant, IEnumerable<ICombatant> allCombatants)
        {
            foreach (var behaviour in _behaviours)
            {
                var decision = behaviour.GetNextSkill(combatant, allCombatants);
                if (decision != null)
                    return decision;
            }

            var baseSkill = _skillManager.GetBaseSkill();
            
            var rand = new System.Random();

            return new AIDecision(baseSkill,
                new List<ICombatant>
                {
                    allCombatants.Where(c => baseSkill.IsValidTarget(combatant, c)).OrderBy(c => rand.Next(0, 100)).First()
                });
        }
    }
}
