/*
 * Trigger condition tracking the "animals_fed" statistic, which FeedAnimalCommand increments once
 * per feeding.
 */
namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class AnimalsFedCondition : StatisticChangedCondition
    {
        public AnimalsFedCondition() {}

        protected override string StatisticField
        {
            get { return "animals_fed"; }
        }
    }
}
