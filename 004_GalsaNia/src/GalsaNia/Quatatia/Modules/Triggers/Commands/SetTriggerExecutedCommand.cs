/*
 * Runs a trigger's actions and gathers data for transfer. ExecuteCommand runs each action with one
 * shared global-parameter dictionary and records each action's params. It then cleans up each
 * condition before reading that condition's params, and finally publishes a trigger-executed
 * message. AddTransferData sends the trigger id and both lists, which hold entries only after
 * ExecuteCommand has run.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Triggers.Commands{
    public class SetTriggerExecutedCommand : GalsaNia.Quatatia.Modules.Commands.AbstractCommand
    {
        private List<Dictionary<string, object>> _actionParams;
        private List<Dictionary<string, object>> _conditionParams;
        private VOTrigger _trigger;

        public SetTriggerExecutedCommand(VOTrigger trigger)
        {
            _trigger = trigger;
            _actionParams = new List<Dictionary<string, object>>();
            _conditionParams = new List<Dictionary<string, object>>();
        }

        protected override void ExecuteCommand()
        {
            // One dictionary is passed to every action in order, so entries written by one action
            // are visible to the actions after it.
            Dictionary<Actions.GlobalActionParam, object> globalParams = new Dictionary<Actions.GlobalActionParam, object>();
            foreach(Actions.IAction action in _trigger.actions)
            {
                action.Execute(globalParams);
                _actionParams.Add(action.GetParams());
            }

            foreach (Conditions.VOCondition condition in _trigger.Conditions)
            {
                // CleanUp must come before GetParams because, for a delivery condition, CleanUp
                // removes the items and builds the slot data that GetParams then reports.
                condition.CleanUp(); //NEEDS TO BE CALLED SEPERATELY BEFORE GETTING PARAMS
                _conditionParams.Add(condition.GetParams());
            }

            _messageBus.Publish(new GalsaNia.Quatatia.Modules.Triggers.Messages.TriggerExecutedMessage(this,_trigger));

        }

        public override string CommandName
        {
            get
            {
                return "setTriggerExecuted";
            }
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("trigger_id", _trigger.Id);
            data.Add("action_params", _actionParams);
            data.Add("condition_params", _conditionParams);
        }
    }
}
