/*
 * Removes a task instance: the request carries the task's id, and ExecuteCommand removes the same
 * task from the local task manager after the base step.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.Modules.Maintenance.Debug
{
    public class RemoveTaskVariation : AbstractDebugCommandVariation
    {
        private ITask _myTask;

        private EnsuredService<ITaskManager> _manager = new EnsuredService<ITaskManager>();

        public RemoveTaskVariation( ITask task )
        {
            _data.Add("task_instance_id", task.Id);
            _myTask = task;
        }

        public override string SubCommand
        {
            get { return "clearTask"; }
        }

        public override void ExecuteCommand()
        {
            base.ExecuteCommand();
            _manager.Service.RemoveTask(_myTask);
        }

        /// <summary>
        /// Left empty without calling base, so the server's reply triggers no handling at all.
        /// </summary>
        public override void ActionDone( ExecutionBatchResult result )
        {
        }
    }
}
