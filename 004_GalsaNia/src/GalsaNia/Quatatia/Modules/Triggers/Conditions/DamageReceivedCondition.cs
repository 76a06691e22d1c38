/*
 * Trigger condition that follows the damage_received statistic through StatisticChangedCondition.
 */
namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class DamageReceivedCondition : StatisticChangedCondition
    {
        protected override string StatisticField
        {
            get { return "damage_received"; }
        }
    }
}
