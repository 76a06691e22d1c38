/*
 * Template record, read from JSON, from which TaskManager.CreateTask builds tasks. It copies the
 * accept and redeem info and the type, converts each raw condition into a VOCondition, and uses a
 * positive TimeSpanMinutes as a challenge's deadline.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using GalsaNia.WonderlandEditor;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;


namespace GalsaNia.Quatatia.Modules.Tasks
{
	[Serializable]
	public class VOTaskTemplate : ITaskTemplate
	{
		public VOTaskTemplate() {
		}

		[JsonProperty("accept_info")]
		public VOAcceptTaskInfo AcceptInfo {
			get;
			set;
		}

		[JsonProperty("redeem_info")]
		public VORedeemTaskInfo RedeemInfo {
			get;
			set;
		}

		[JsonProperty("_id")]
		public MongoId Id { get; set; }

		[JsonProperty("conditions")]
		public JArray Conditions { get; set; }

		[JsonProperty("time_span_minutes")]
		[Description("Can only be used on challenge quests.")]
		public int TimeSpanMinutes { get; set; }

		[JsonProperty("task_type")]
		public TaskType TaskType { get; set; }
	}
}
