/*
 * Trigger action that adds a new task for task_template_id and provider_id through the task
 * manager. It then reports the created task's Id as instance_id in the backend parameters, so
 * Execute must run before AddParams.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Tasks.Scripts;
using GalsaNia.Quatatia.Services;
using GalsaNia.WonderlandEditor;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[Serializable]
	public class CreateTaskAction : VOAction, ITaskAction
	{
		private ITask _createdTask;

		public CreateTaskAction() {
		}

		[TypeConverter(typeof(TaskFieldConverter))]
		public string task_template_id { get; set; }

		[ExcelField("villagers", "identifier")]
		[TypeConverter(typeof(ExcelFieldConverter))]
		public string provider_id { get; set; }


		public override void  Execute(Dictionary<GlobalActionParam, object> globalActionParams) {
			ITaskManager tm = ServiceLocator.Instance.GetService<ITaskManager>();	
			_createdTask = tm.AddNewTask(task_template_id, provider_id);
		}

		protected override void AddParams(System.Collections.Generic.Dictionary<string, object> backendParams) {
			base.AddParams(backendParams);
			// _createdTask is null until Execute has run. Dictionary.Add throws if instance_id is
			// already present.
			backendParams.Add("instance_id", _createdTask.Id);
		}
	}
}
