/*
 * Keeps the player's task list and turns task events into message-bus messages. The list is
 * replaced from user data. On the first park message the tasks get their handlers, are activated,
 * and TasksReceivedMessage is published. New tasks come from the templates loaded through
 * GetRequest (AddNewTask), or from daily tasks delivered by the park simulation. Progress
 * publishes a progress message and fading text. A finishable task publishes a message and then
 * either shows hints or, for challenges, opens a redeem popup. A coroutine polls every second and
 * fails started challenges whose time limit has run out. Templates must have loaded before
 * AddNewTask, GetTemplate or the expiration check are used.
 */
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Tasks.Scripts;
using GalsaNia.Quatatia.Modules.Templates;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Services;
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.User.Messages;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Tasks
{
	public class TaskManager : InitializableService, ITaskManager ,ITemplateRequester
	{
		private VOTaskTemplate[] _taskTemplates;
		/// <summary>
		/// Set by the first park message and cleared in DeInitializeSelf. It also gates the
		/// finishable hints.
		/// </summary>
		private bool _activated;
		private ICoroutineStarter _coroutineStarter;
		/// <summary>
		/// Reused buffer of expired tasks. They are collected before any failure command runs, so
		/// the commands do not execute while the task list is being enumerated.
		/// </summary>
		private List<ITask> _toDelete;
		private List<Task> _tasks = new List<Task>();

		public TaskManager(IMessageBus bus, ICoroutineStarter coroutineStarter) : base(bus) {
			_coroutineStarter = coroutineStarter;
			// Subscribed in the constructor. The park-simulation subscription is added in
			// InitializeSelf and registered for cleanup.
			_bus.Subscribe<UserDataReceivedMessage>(OnUserReceived);
			_bus.Subscribe<ParkMessage>(OnParkReceived);
			_toDelete = new List<ITask>();
		}

		public VOTaskTemplate[] DailyTemplates { get; private set; }

		public IEnumerable<Task> Tasks { 
			get {
				return _tasks; 
			} 
		}

		public IEnumerable<ITask> GetTasks() {
			// Returns an empty sequence instead of null.
			return _tasks != null ? _tasks.Cast<ITask>() : Enumerable.Empty<ITask>();
		}


		protected override void InitializeSelf() {
			AddSubscribtionForCleanup(_bus.Subscribe<ParkBackendSimulationMessage>(OnParkSimulation));
			_coroutineStarter.StartCoroutine(CheckTaskExpiration());
			IsInitializedSelf = true;
		}

		protected override void DeInitializeSelf() {
			_activated = false;
			_coroutineStarter.StopCoroutine(CheckTaskExpiration());
			// Iterates over a copy because RemoveTask removes items from _tasks.
			_tasks.ToList().ForEach(t => RemoveTask(t));
		}

		public ITask AddNewTask(MongoId taskTemplateId, MongoId providerId, params TaskFlag[] flags) {
			// Throws ArgumentException for an unknown id. Before the templates have loaded, the
			// lookup itself throws, because Linq rejects a null source.
			ITaskTemplate template = GetTemplate(taskTemplateId);
			if (template == null) {
				throw new ArgumentException("Could not create new task for template id '" + taskTemplateId + "': Could not find template");
			}
			Task task = CreateTask(template, providerId, flags);

			AddTask(task);
			
			return task;
		}

		public void AddTask(Task task) {
			// Handlers are attached before Activate, so events raised while the conditions
			// register are not missed.
			task.OnProgressed += OnTaskProgressed;
			task.OnFinishable += OnTaskCompleted;
			task.Activate();
			_tasks.Add(task);
		}

		public void RemoveTask(ITask task) {
			// Matches by Id, so any ITask object with the same Id removes the stored instance. An
			// unknown task is ignored.
			Task ourTak = _tasks.FirstOrDefault(ta => ta.Id == task.Id);
			if (ourTak != null) {
				ourTak.OnProgressed -= OnTaskProgressed;
				ourTak.OnFinishable -= OnTaskCompleted;
				
				_tasks.Remove(ourTak);
			}
		}

		/// <summary>
		/// Adds a "task_redeemed" entry naming the task to the event log.
		/// </summary>
		public void CreateLogEntry(ITask task) {
			ServiceLocator.Instance.GetService<SystemLog.ILogManager>().AddEntry(new SystemLog.VOSystemNotification {
				Created = DateTime.UtcNow,
				Type = "task_redeemed",
				Params = new Dictionary<string, string> { { "taskname", task.Name } }
			});
		}

		public ITask GetTaskByTemplateId(MongoId taskTemplateId) {
			return _tasks.FirstOrDefault(t => t.TaskTemplateId == taskTemplateId);
		}

		public Task CreateTask(ITaskTemplate template, MongoId providerId, params TaskFlag[] flags) {
			Task task = new Task();
			task.Id = MongoId.CreateNew();
			task.TaskTemplateId = template.Id;
			task.ProviderId = providerId;
			task.AcceptInfo = template.AcceptInfo;
			task.RedeemInfo = template.RedeemInfo;
			task.Flags = flags;
			// New tasks start Active rather than Started, so Activate in AddTask does not register
			// their conditions yet.
			task.State = TaskState.Active;
			task.TaskType = template.TaskType;

			// Only challenges with a positive span get a deadline, for example 30 minutes gives a
			// delta of 1800 seconds.
			if (task.TaskType == TaskType.Challenge && template.TimeSpanMinutes > 0) {
				task.ChallengeExpirationTime = EpochTime.FromDelta(template.TimeSpanMinutes * 60);
			}

			List<VOCondition> conditions = new List<VOCondition>();
			// Each raw JSON condition is re-serialized compactly and deserialized into a fresh
			// VOCondition. Assigning Conditions hooks up their events.
			foreach (Newtonsoft.Json.Linq.JToken conditionToken in template.Conditions) {
				VOCondition converted = GalsaNia.Core.WebServices.RemoteServices.Converter.DeserializeObject<VOCondition>(conditionToken.ToString(Newtonsoft.Json.Formatting.None));
				conditions.Add(converted);
			}
			task.Conditions = conditions.ToArray();

			return task;
		}

		public ITaskTemplate GetTemplate(string taskTemplateId) {
			return _taskTemplates.FirstOrDefault(t => t.Id == taskTemplateId);
		}

		public IEnumerable<ITaskTemplate> GetTemplates() {
			return _taskTemplates;
		}

		private void OnUserReceived(UserDataReceivedMessage msg) {
			_tasks = msg.UserData.Tasks.ToList();
		}

		private void OnParkReceived(ParkMessage obj) {
			// Only the first park message after initialization wires and activates the tasks.
			if (_activated) {
				return;
			}
			_tasks.ForEach(t => {
				t.OnFinishable += OnTaskCompleted;
				t.Activate();
				t.OnProgressed += OnTaskProgressed;
			});

			_activated = true;
			_bus.Publish(new TasksReceivedMessage(this));
		}

		private void OnTaskCompleted(ITask task) {
			_bus.Publish(new TaskFinishableMessage(this, task));

			// Challenges are redeemed through a popup right away. Other types only show hints, and
			// only after activation.
			if (task.TaskType != TaskType.Challenge) {
				if (_activated) {
					_bus.Publish(new ShowFadingTextMessage(this, Loca.Get("task_finishable_text", "taskname", task.Name), 5f, 0.5f));
					if (task.HasProvider()) {
						_bus.Publish(new ShowFadingTextMessage(this, Loca.Get("fading_text_return_to_task_provider"), 5f, 0.5f));	
					}
					else {
						_bus.Publish(new ShowFadingTextMessage(this, Loca.Get("fading_text_complete_task"), 5f, 0.5f));	
					}
				}	
			}
			else {
				RedeemChallenge(task);
			}
		}

		private void RedeemChallenge(ITask task) {
			Scripts.ChallengeNotificationData data = new Scripts.ChallengeNotificationData() {
				Task = task,
				Title = Loca.Get("popup_challenge_title"),
				PopupFlags = ~PopupFlag.Queue
			};

			NotificationButton[] buttons = new NotificationButton[] {
				new NotificationButton(Loca.Get("button_redeem_rewards"), (INotification notification) => {
					// Redeeming happens only when the player presses the popup button.
					RedeemTaskCommand cmd = new RedeemTaskCommand(task, this);
					cmd.Execute();
				}, NotificationButtonType.Blue)
			};

			_bus.Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(ChallengeNotification), buttons, data)));
		}

		private void OnTaskProgressed(ITask task, ICondition condition) {
			_bus.Publish(new TaskProgressChangedMessage(this, task, condition));
			_bus.Publish(new ShowFadingTextMessage(this, condition.GetProgressText(), 1.5f, 0.5f));
		}

		private IEnumerator CheckTaskExpiration() {
			while (true) {
				yield return new WaitForSeconds(1);
				_toDelete.Clear();
				// Only started challenges whose template has a positive time span are checked. A
				// remaining time of zero or less counts as expired.
				foreach (ITask task in GetTasks().OfType<Task>().Where(t => t.State == TaskState.Started && t.TaskType == TaskType.Challenge && HasTimeLimit(t))) {
					if (task.ChallengeExpirationTime.GetRemainingSeconds() <= 0) {
						_toDelete.Add(task);
					}
				}

				foreach (ITask task in _toDelete) {
					TaskFailedCommand cmd = new TaskFailedCommand(task, this);
					cmd.Execute();
				}
			}
		}
		
		private bool HasTimeLimit(Task task) {
			ITaskTemplate template = GetTemplate(task.TaskTemplateId);
			return template != null && template.TimeSpanMinutes > 0;
		}

		public ITemplateRequest GetRequest() {
			return new TemplateRequest<GetTaskDataResponse>(OnGetTasksResponse, "tasks", "getTaskData", DBCache.Table.Tasks);
		}

		private void OnGetTasksResponse(GetTaskDataResponse result, bool cached) {
			// Both template sets are replaced whether or not the response came from the cache.
			_taskTemplates = result.Templates;
			DailyTemplates = result.Daily;
		}

		private void OnParkSimulation(ParkBackendSimulationMessage msg) {
			// Daily tasks are added through AddTask, so they get handlers and are activated.
			if (msg.Simulation.NewDailyTasks != null) {
				msg.Simulation.NewDailyTasks.ForEach(t => AddTask(t));
			}
		}
	}
}
