/*
 * Trigger action that creates a task from task_template_id and provider_id through the task
 * manager and accepts it at once with AcceptTaskCommand. It then publishes a popup that depends on
 * the task type: an accept-task notification with an OK button for Task, a challenge notification
 * with a "can do it" button for Challenge, and nothing for any other type. Neither button carries
 * a callback. AddParams reports the created task's Id as instance_id, so Execute must run first.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Tasks.Scripts;
using GalsaNia.Quatatia.Services;
using GalsaNia.WonderlandEditor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[Serializable]
	public class CreateTaskAndAcceptAction : VOAction, ITaskAction
	{
		private ITask _createdTask;

		public CreateTaskAndAcceptAction()
			: base() {
		}

		[TypeConverter(typeof(TaskFieldConverter))]
		public string task_template_id { get; set; }

		[TypeConverter(typeof(QuestProviderConverter))]
		[JsonProperty("provider_id")]
		public string provider_id { get; set; }


		public override void  Execute(System.Collections.Generic.Dictionary<GlobalActionParam, object> globalActionParams) {
			ITaskManager tm = ServiceLocator.Instance.GetService<ITaskManager>();	
			_createdTask = tm.AddNewTask(task_template_id, provider_id);

			// Acceptance runs right after creation and before either popup is published.
			AcceptTaskCommand cmd = new AcceptTaskCommand(_createdTask);
			cmd.Execute();

			// Task types other than Task and Challenge get no popup.
			if (_createdTask.TaskType == TaskType.Task) {
				AcceptTaskNotificationData data = new AcceptTaskNotificationData() {Task = _createdTask, Title = Loca.Get("popup_new_task_title")};

				NotificationButton[] buttons = new NotificationButton[] {
					new NotificationButton(Loca.Get("alert_button_ok"), null, NotificationButtonType.Blue)
				};

				ServiceLocator.Instance.GetService<IMessageBus>().Publish(new Notifications.Messages.ShowPopupMessage(this, new Notifications.NotificationConfig(typeof(AcceptTaskNotification), buttons, data)));
			} else if (_createdTask.TaskType == TaskType.Challenge) {
				ChallengeNotificationData data = new ChallengeNotificationData() { Task = _createdTask, Title = Loca.Get("popup_challenge_title") };

				NotificationButton[] buttons = new NotificationButton[] {
					new NotificationButton(Loca.Get("button_can_do_it"), null, NotificationButtonType.Green)
				};

				ServiceLocator.Instance.GetService<IMessageBus>().Publish(new Notifications.Messages.ShowPopupMessage(this, new Notifications.NotificationConfig(typeof(ChallengeNotification), buttons, data)));
			}
		}

		protected override void AddParams(System.Collections.Generic.Dictionary<string, object> backendParams) {
			base.AddParams(backendParams);
			// _createdTask is set only by Execute. Dictionary.Add throws if instance_id already
			// exists.
			backendParams.Add("instance_id", _createdTask.Id);
		}
	}
}
