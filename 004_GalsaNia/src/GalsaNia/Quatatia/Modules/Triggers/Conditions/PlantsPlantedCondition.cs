/*
 * A trigger condition that watches the plants_planted statistic field.
 */
namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class PlantsPlantedCondition : StatisticChangedCondition
	{
		public PlantsPlantedCondition() {}

		protected override string StatisticField
		{
			get
			{
				return "plants_planted";
			}
		}
	}
}
