/*
 * Accepts a task by running each of its accept actions, then moving the task to Started, playing a
 * sound and publishing a TaskAcceptedMessage. Every action shares one parameter dictionary, and
 * each action's own parameters are recorded in action order. AddTransferData sends the task id
 * with that recorded list, so it only carries what ExecuteCommand has already collected.
 */
using GalsaNia.Quatatia.Modules.Commands;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using System.Collections;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Sound;

namespace GalsaNia.Quatatia.Modules.Tasks
{
    public class AcceptTaskCommand : AbstractCommand
    {
        private ITask _task;
        private List<Dictionary<string, object>> _actionParams;

        public AcceptTaskCommand(ITask task) 
        {
            _task = task;
            _actionParams = new List<Dictionary<string, object>>();
        }

        public override string CommandName {
            get
            {
                return "acceptTask";
            }
        }

        protected override void ExecuteCommand() 
        {
            // Starts empty: accept actions get no task entry, unlike the redeem actions in
            // RedeemTaskCommand.
            var globalParams = new Dictionary<GlobalActionParam, object>();

            foreach (var action in _task.AcceptInfo.Actions) {
                action.Execute(globalParams);
                // Read after Execute, so entry i of the list belongs to action i of
                // AcceptInfo.Actions.
                _actionParams.Add(action.GetParams());
            }
            
            // The state changes only after every accept action has run.
            _task.ChangeState(TaskState.Started);

            ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("quest_writing");
            _messageBus.Publish(new TaskAcceptedMessage(this, _task));
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("task_instance_id", _task.Id);
            data.Add("action_params", _actionParams);
        }

        protected override System.Collections.IEnumerator PlayExecutionEffects()
        {
            yield return base.PlayExecutionEffects();
        }
    }
}
