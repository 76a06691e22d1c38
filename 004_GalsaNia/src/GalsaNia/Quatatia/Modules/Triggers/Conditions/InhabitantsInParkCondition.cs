/*
 * Task condition driven through its StatisticChangedCondition base by the max_inhabitants_in_park
 * statistic, with its own task text.
 */
namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class InhabitantsInParkCondition : StatisticChangedCondition
	{
		protected override string StatisticField
		{
			get
			{
				return "max_inhabitants_in_park";
			}
		}
		
		public override string GetTaskText ()
		{
			return Services.Loca.Get ("task_inhabitants_in_park_text");
		}
	}

}
