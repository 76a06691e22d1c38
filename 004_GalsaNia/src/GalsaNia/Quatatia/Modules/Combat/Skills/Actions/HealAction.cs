/*
 * Health-healing skill actions. BaseHealAction computes one amount from the user and applies it
 * through HealDamage to every target. Only targets with health above zero are valid, so these
 * actions cannot revive a defeated combatant. HealAction scales the amount with the user's Magic
 * stat, while HealFixedAction always uses a configured number. Each action supplies its own
 * tooltip data.
 */
using GalsaNia.Quatatia.Modules.Combat.Stats;
using System;
using GalsaNia.Quatatia.Modules.Combat.Scripts;
using Newtonsoft.Json;
using UnityEngine;
using System.ComponentModel;

namespace GalsaNia.Quatatia.Modules.Combat.Skills.Actions
{
    public abstract class BaseHealAction : VOSkillAction
    {
        protected abstract int GetBaseHeal(ICombatant user);
        
        public override bool IsValidTarget(ICombatant target)
        {
            // A target at zero health is rejected, which keeps healing from reviving it.
            return target.Data.CurrentHealth > 0;
        }

        public override void Execute(ICombatant user, System.Collections.Generic.IEnumerable<ICombatant> targets, ICombatSkill skill)
        {
            // Computed once, so every target gets the same amount.
            int baseHeal = GetBaseHeal(user);

            foreach (ICombatant combatant in targets)
            {
                combatant.HealDamage(baseHeal);
            }
        }
    }

    public class HealAction : BaseHealAction
    {
        [JsonProperty("multiplier")]
        [Description("This value will be multiplied with all Magic stats of the user to determine the damage. Magic * value = heal.")]
        [DefaultValue(1f)]
        public float Multiplier { get; set; }

        /// <summary>
        /// Uses Ceiling, so any positive Magic times a positive multiplier heals at least 1.
        /// </summary>
        protected override int GetBaseHeal(ICombatant user)
        {
            // Example: Magic 5 with Multiplier 0.3 gives 1.5, which rounds up to 2.
            int magic = user.GetStat(StatType.Magic);

            return (int)Math.Ceiling(magic * Multiplier);
        }

        public override SkillActionUIData GetUIData()
        {
            return new SkillActionUIData
            {
                IconName = CombatStat.GetIcon(StatType.Magic),
                ShortText = "x" + Multiplier,
                FullText = CombatStat.GetName(StatType.Magic) + " x" + Multiplier
            };
        }
    }

    public class HealFixedAction : BaseHealAction
    {
        [JsonProperty("heal_amount")]
        [Description("The fixed amount to heal (does not scale with magic stat).")]
        public int HealAmount { get; set; }

        protected override int GetBaseHeal(ICombatant user)
        {
            // Ignores the user's stats; HealAmount comes from the "heal_amount" JSON field.
            return HealAmount;
        }

        public override SkillActionUIData GetUIData()
        {
            // Both icon names are set to the same sprite, so the high-res getter does not add
            // "_big".
            return new SkillActionUIData
            {
                IconName = "char_heart",
                IconNameHighRes = "char_heart",
                ShortText = HealAmount.ToString(),
                FullText = CombatStat.GetName(StatType.Health) + " +" + HealAmount
            };
        }
    }
}
