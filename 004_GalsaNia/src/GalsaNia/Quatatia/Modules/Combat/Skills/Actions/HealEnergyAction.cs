/*
 * Energy-restoring skill actions: one amount, computed from the user, is added through HealEnergy
 * to every living target. HealFixedEnergyAction uses a fixed "heal_amount" and labels it with the
 * localized energy name.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Combat.Skills.Actions
{
    public abstract class BaseHealEnergyAction : VOSkillAction
    {
        protected abstract int GetBaseHeal(ICombatant user);
        
        public override bool IsValidTarget(ICombatant target)
        {
            // Only combatants with health above zero can receive energy.
            return target.Data.CurrentHealth > 0;
        }

        public override void Execute(ICombatant user, IEnumerable<ICombatant> targets, ICombatSkill skill)
        {
            int baseHeal = GetBaseHeal(user);

            foreach (ICombatant combatant in targets)
            {
                combatant.HealEnergy(baseHeal);
            }
        }
    }

    public class HealFixedEnergyAction : BaseHealEnergyAction
    {
        [Newtonsoft.Json.JsonProperty("heal_amount")]
        public int HealAmount { get; set; }

        /// <summary>
        /// Constant amount, independent of the user.
        /// </summary>
        protected override int GetBaseHeal(ICombatant user)
        {
            return HealAmount;
        }

        public override SkillActionUIData GetUIData()
        {
            // The high-res icon is set explicitly, so "_big" is not appended.
            return new SkillActionUIData
            {
                IconName = "blue_bolt_small",
                IconNameHighRes = "blue_bolt_small",
                ShortText = HealAmount.ToString(),
                FullText = Loca.Get("energy_name") + " +" + HealAmount
            };
        }
    }
}
