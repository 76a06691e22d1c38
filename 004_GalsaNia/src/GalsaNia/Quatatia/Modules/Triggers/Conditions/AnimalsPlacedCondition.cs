/*
 * Trigger condition tracking the "animals_placed" statistic, which CreateAnimalInEnclosureCommand
 * increments. It also supplies a localized task text.
 */
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class AnimalsPlacedCondition : StatisticChangedCondition
    {
        public AnimalsPlacedCondition() {}

        protected override string StatisticField
        {
            get { return "animals_placed"; }
        }

        public override string GetTaskText()
        {
            return Loca.Get("task_place_animals");
        }
    }
}
