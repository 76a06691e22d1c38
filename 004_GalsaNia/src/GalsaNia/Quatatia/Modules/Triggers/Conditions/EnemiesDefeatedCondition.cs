/*
 * Trigger condition that follows the enemies_defeated statistic and uses the task_enemies_defeated
 * text.
 */
using GalsaNia.Quatatia.Services;
namespace GalsaNia.Quatatia.Modules.Triggers.Conditions {

	public class EnemiesDefeatedCondition : StatisticChangedCondition {
		
		protected override string StatisticField {
			get { return "enemies_defeated"; }
		}

		public override string GetTaskText() {
			return Loca.Get("task_enemies_defeated");
		}

	}

}
