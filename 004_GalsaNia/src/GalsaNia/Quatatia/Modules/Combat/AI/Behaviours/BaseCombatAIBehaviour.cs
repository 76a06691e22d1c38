/*
 * Base for combat AI behaviours: GetNextSkill returns null when CheckConditions fails, letting
 * AIStrategy move on to its next behaviour, and otherwise returns whatever DetermineNextSkill
 * decides, which may also be null.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Combat.AI.Behaviours
{
    public abstract class BaseCombatAIBehaviour : ICombatAIBehaviour
    {
        protected BaseCombatAIBehaviour()
        {
        }

        public AIDecision GetNextSkill(ICombatant combatant, IEnumerable<ICombatant> allCombatants)
        {
            if (!CheckConditions(combatant, allCombatants))
                return null;

            return DetermineNextSkill(combatant, allCombatants);
        }

        protected abstract AIDecision DetermineNextSkill(ICombatant combatant, IEnumerable<ICombatant> allCombatants);

        protected abstract bool CheckConditions(ICombatant combatant, IEnumerable<ICombatant> allCombatants);
    }
}
