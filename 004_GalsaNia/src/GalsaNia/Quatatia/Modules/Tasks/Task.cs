/*
 * Holds a player's task as deserialized from JSON and relays the events of its conditions. A
 * progress change on any condition is raised as OnProgressed. A condition being fulfilled is
 * raised as OnFinishable only when every condition is fulfilled. Conditions are registered only
 * while State is Started: Activate, called once the task is loaded or added, and ChangeState
 * register or deregister them. Name and Description look up localized text keyed by the task
 * template id, or by the daily template id when there is none.
 */
using Newtonsoft.Json;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using GalsaNia.Quatatia.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Tasks
{
	public class Task : ITask
	{
		public event TaskProgressChange OnProgressed;
		public event TaskFinishable OnFinishable;

		private static IMessageBus _messageBus;
		
		private VOCondition[] _conditions;

		/// <summary>
		/// Explicit ITask implementations expose the arrays as enumerables.
		/// </summary>
		System.Collections.Generic.IEnumerable<Triggers.Conditions.ICondition> ITask.Conditions
		{
			get {
				return _conditions;
			}
		}

		System.Collections.Generic.IEnumerable<TaskFlag> ITask.Flags
		{
			get {
				return Flags;
			}
		}

		[JsonProperty("_id")]
		public MongoId Id { get; set; }

		[JsonProperty("task_template_id")]
		public MongoId TaskTemplateId { get; set; }

		[JsonProperty("daily_task_template_id")]
		public MongoId DailyTaskTemplateId { get; set; }

		[JsonProperty("provider_id")]
		public MongoId ProviderId { get; set; }

		public TaskState State { get; set; }

		public TaskFlag[] Flags { get; set; }
		
		[JsonProperty("accept_info")]
		public VOAcceptTaskInfo AcceptInfo { get; set; }

		[JsonProperty("redeem_info")]
		public VORedeemTaskInfo RedeemInfo { get; set; }

		[JsonProperty("task_type")]
		public TaskType TaskType { get; set; }

		[JsonProperty("expiration_time")]
		public EpochTime ChallengeExpirationTime{ get; set; }

		public string Name {
			get {
				string tableId = string.Empty;
				// With a task template id the key is "task_" plus the id plus "_name", and
				// otherwise "daily_task_" plus the daily template id. Description follows the same
				// rule with "_description".
				if (TaskTemplateId != null) {
					tableId = "task_" +TaskTemplateId;
				}
				else {
					tableId = "daily_task_" + DailyTaskTemplateId;
				}
				
				return Loca.Get(tableId + "_name");
			}
		}

		public string Description {
			get {
				string tableId = string.Empty;
				if (TaskTemplateId != null) {
					tableId = "task_" + TaskTemplateId;
				}
				else {
					tableId = "daily_task_" + DailyTaskTemplateId;
				}
				return Loca.Get(tableId + "_description");
			}
		}

		public VOCondition[] Conditions {
			get {
				return _conditions;
			}
			// Handlers are taken off the old conditions first, so a replaced array no longer
			// reports into this task. They are then attached to the new array.
			set {
				if (_conditions != null) {
					foreach (VOCondition condition in _conditions) {
						condition.OnProgressChanged -= OnConditionProgressed;
						condition.OnFullfilled -= OnConditionFulfilled;
					}
				}
				
				_conditions = value;

				if (_conditions != null) {
					foreach (VOCondition condition in _conditions) {
						condition.OnProgressChanged += OnConditionProgressed;
						condition.OnFullfilled += OnConditionFulfilled;
					}
				}		
			}
		}

		private void OnConditionFulfilled(ICondition sender) {
			// With several conditions, only the fulfillment that completes the last one raises
			// OnFinishable.
			if (OnFinishable != null && MayFulfill()) {
				OnFinishable(this);
			}
		}

		private void OnConditionProgressed(ICondition condition) {
			if (OnProgressed != null) {
				OnProgressed(this, condition);
			}
		}

		public bool HasProvider() {
			// A provider counts only when the id object exists and its Value is non-null and
			// non-empty.
			return ProviderId != null && ProviderId.Value != null && ProviderId.Value.Length > 0;
		}

		public void ChangeState(TaskState newState) {
			// Setting the same state is a no-op, so conditions are not registered twice.
			// ChangeState expects Conditions to be set.
			if (State != newState) {
				State = newState;
				if (State == TaskState.Started) {
					ActivateConditions();
				}
				else {
					DeactivateConditions();
				}
			}
		}

		public void Activate() {
			// Tasks without conditions are tolerated here. A task that is not Started keeps its
			// conditions unregistered.
			if (_conditions == null) {
				return;
			}

			if (State == TaskState.Started) {
				ActivateConditions();
			}
		}

		private void ActivateConditions() {
			foreach (VOCondition condition in _conditions) {
				condition.Register();
			}
		}

		private void DeactivateConditions() {
			foreach (VOCondition condition in _conditions) {
				condition.DeRegister();
			}
		}

		public bool MayFulfill() {
			// An empty condition array gives true, so such a task is fulfillable at once.
			return _conditions.All(c => c.Fulfilled);
		}

		/// <summary>
		/// Fetched from the service locator on first use and cached in a static field shared by all
		/// tasks.
		/// </summary>
		private static IMessageBus MessageBus {
			get {
				if (_messageBus == null) {
					_messageBus = ServiceLocator.Instance.GetService<IMessageBus>();
				}
				return _messageBus;
			}
		}
	}
}
