/*
 * Condition whose progress is 1 once the manager's first task with the configured template id is
 * Redeemed, and 0 while that task is missing or in any other state. Init fetches the manager and
 * subscribes to redeem messages, and only messages for the same template id trigger a
 * recalculation.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.WonderlandEditor;
using System;
using System.ComponentModel;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class TaskFinishedCondition : VOCondition
	{
		private ITaskManager _taskManager;

		public TaskFinishedCondition() {
		}

		[TypeConverter(typeof(TaskFieldConverter))]
		public string task_template_id { get; set; }
		
		protected override int CalcProgress() {
			// Relies on Init having set _taskManager.
			ITask task = _taskManager.GetTaskByTemplateId(task_template_id);
			if (task == null) {
				return 0;
			}

			if (task.State != TaskState.Redeemed) {
				return 0;
			}
			return 1;
		}

		protected override void Init() {
			_taskManager = ServiceLocator.Instance.GetService<ITaskManager>();
			Subscribe(_bus.Subscribe<Tasks.TaskRedeemedMessage>(OnTaskRedeemed));
		}

		private void OnTaskRedeemed(Tasks.TaskRedeemedMessage msg) {
			if (msg.Task.TaskTemplateId == task_template_id) {
				RefreshProgress();
			}
		}
	}
}
