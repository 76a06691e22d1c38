/*
 * An immutable pairing of a combat skill with the combatants it targets and a priority, 0 by
 * default, which HealBehaviour compares to keep its highest-ranked choice.
 */
#region

using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Combat;
using GalsaNia.Quatatia.Modules.Combat.Skills;

#endregion

namespace GalsaNia.Quatatia.Modules.Combat.AI {
    public class AIDecision {
        public AIDecision(ICombatSkill skill, IEnumerable<ICombatant> targets, int priority = 0) {
            Skill = skill;
            Targets = targets;
            Piority = priority;
        }

        public ICombatSkill Skill { get; private set; }
        public IEnumerable<ICombatant> Targets { get; private set; }

        public int Piority { get; private set; }
    }
}
