/*
 * Fails a task: it moves the task to Failed, removes it from the task manager, plays a times-up
 * sound and publishes TaskFailedMessage. ChallengeButtons listens for that message and rebuilds
 * its list for challenges. Only the task id is sent as transfer data.
 */
using GalsaNia.Quatatia.Modules.Commands;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Modules.Tasks
{
    public class TaskFailedCommand : AbstractCommand
    {
        private ITask _task;
        private ITaskManager _taskManager;

        public TaskFailedCommand(ITask task, ITaskManager taskManager) 
        {
            _task = task;
            _taskManager = taskManager;
        }

        public override string CommandName {
            get
            {
                return "failedTask";
            }
        }

        protected override void ExecuteCommand() 
        {
            // The state is set to Failed before the task is removed, so anything observing the
            // removal sees the failed state.
            _task.ChangeState(TaskState.Failed);
            _taskManager.RemoveTask(_task);

            ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("clock_times_up");
            _messageBus.Publish(new TaskFailedMessage(this, _task));
        }
        
        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("task_instance_id", _task.Id);
        }
    }
}
