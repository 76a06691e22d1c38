/*
 * JSON records of identical shape, holding actions and a dialogue id, that templates and tasks
 * carry for accepting and for redeeming a task.
 */
using System;
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Triggers.Actions;

namespace GalsaNia.Quatatia.Modules.Tasks
{
	[Serializable]
	public class VOAcceptTaskInfo
	{
		[JsonProperty("actions")]
		public VOAction[] Actions{ get; set; }

		[JsonProperty("dialogue_id")]
		public MongoId DialogueId { get; set; }
	}
	
	[Serializable]
	public class VORedeemTaskInfo
	{
		[JsonProperty("actions")]
		public VOAction[] Actions { get; set; }

		[JsonProperty("dialogue_id")]
		public MongoId DialogueId { get; set; }
	}
}
