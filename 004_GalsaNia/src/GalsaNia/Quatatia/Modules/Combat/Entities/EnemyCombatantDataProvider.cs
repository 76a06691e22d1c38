/*
 * Combat data provider for enemies. The template's MaxEnergy serves as both starting and maximum
 * energy. Skills are resolved by id from the template through the skill manager, and stats come
 * from the combatant data. The AI strategy gets a heal behaviour and then a skill attack
 * behaviour.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Combat.AI;
using GalsaNia.Quatatia.Modules.Combat.AI.Behaviours;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Combat.Stats;
using GalsaNia.Quatatia.Modules.Enemies.Park;

namespace GalsaNia.Quatatia.Modules.Combat.Entities
{
    public class EnemyCombatantDataProvider : CombatantDataProvider<VOEnemyCombatantData>
    {
        private AIStrategy _strategy;
        private VOEnemyTemplate _template;

        public EnemyCombatantDataProvider(VOEnemyCombatantData data, VOEnemyTemplate template, ISkillManager skillManager, IMessageBus bus) : base(data, skillManager, bus, template.MaxEnergy, template.MaxEnergy)
        {
            _template = template;
            _strategy = new AIStrategy(skillManager);
            _strategy.AddBehaviour(new HealBehaviour(75));
            _strategy.AddBehaviour(new SkillAttackBehaviour(50));
        }

        public override AIStrategy GetAIStrategy()
        {
            return _strategy;
        }

        public override IEnumerable<ICombatSkill> GetSkills()
        {
            // The Select is lazy, so skill ids are resolved again on each enumeration.
            return _template.Skills.Select(e => _skillManager.GetSkill((string)e));
        }

        public override int GetStat(StatType stat)
        {
            // A missing stat yields 0, so data without a Health stat starts the enemy at zero
            // health.
            CombatStat combatStat = Data.Stats.FirstOrDefault(e => e.Type == stat);
            return combatStat != null ? combatStat.Value : 0;
        }
    }
}
