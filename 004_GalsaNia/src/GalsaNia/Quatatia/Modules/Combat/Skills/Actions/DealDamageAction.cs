using System;
using GalsaNia.Quatatia.Modules.Combat.Stats;
using Newtonsoft.Json;
using System.ComponentModel;

namespace GalsaNia.Quatatia.Modules.Combat.Skills.Actions
{
    public class DealDamageAction : BaseDealDamageAction
    {
        [JsonProperty("multiplier")]
        [Description("This value will be multiplied with all Attack stats of the user to determine the damage. ATK * value = damage.")]
        [DefaultValue(1f)]
        public float Multiplier { get; set; }

        /// <summary>
        /// Scales the user's Attack stat by Multiplier and always rounds up, so any positive
        /// product deals at least 1.
        /// </summary>
        public override int GetBaseDamage(ICombatant user)
        {
            // Example: Attack 7 with Multiplier 1.5 gives 10.5, which Ceiling rounds up to 11.
            int attack = user.GetStat(StatType.Attack);

            return (int) Math.Ceiling(attack * Multiplier);
        }

        /// <summary>
        /// Shows the attack icon with texts such as "x1.5" and "&lt;attack name&gt; x1.5".
        /// </summary>
        public override SkillActionUIData GetUIData()
        {
            return new SkillActionUIData
            {
                IconName = CombatStat.GetIcon(StatType.Attack),
                ShortText = "x" + Multiplier,
                FullText = CombatStat.GetName(StatType.Attack) + " x" + Multiplier
            };
        }
    }
}
