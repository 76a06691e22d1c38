/*
 * Trigger condition that follows the combats_won statistic and uses the task_combats_won text.
 */
using GalsaNia.Quatatia.Services;
namespace GalsaNia.Quatatia.Modules.Triggers.Conditions {

	public class CombatsWonCondition : StatisticChangedCondition {
		
		protected override string StatisticField {
			get { return "combats_won"; }
		}

		public override string GetTaskText() {
			return Loca.Get("task_combats_won");
		}

	}

}
