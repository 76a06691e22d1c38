/*
 * Task condition that tracks the daily_maps_entered statistic and shows the localized
 * enter-daily-map task text.
 */
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class EnterDailyMapCondition : StatisticChangedCondition
	{
        protected override string StatisticField
        {
            get { return "daily_maps_entered"; }
        }

		public override string GetTaskText()
		{
			return Loca.Get("task_text_enter_daily_map");
		}
	}
}
