/*
 * Statistic condition that tracks the field named by the provider id plus "_tasks_finished", so
 * provider "x" gives "x_tasks_finished". Its text key is built from the same id.
 */
using GalsaNia.WonderlandEditor;
using System.ComponentModel;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class TasksFinishedByProviderCondition : StatisticChangedCondition
	{
		public TasksFinishedByProviderCondition()
			: base() {
		}

		[ExcelField("villagers", "identifier")]
		[TypeConverter(typeof(ExcelFieldConverter))]
		[JsonProperty("provider_id")]
		public string ProviderId { get; set; }

		protected override string StatisticField {
			get {
				return ProviderId + "_tasks_finished";
			}
		}

		public override string GetTaskText() {
			return Services.Loca.Get("condition_tasks_finished_for_" + ProviderId + "_text");
		}
	}
}
