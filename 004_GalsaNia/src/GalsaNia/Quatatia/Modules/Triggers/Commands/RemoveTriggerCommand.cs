/*
 * Command named removeTrigger that does no local work. It only adds the trigger's id under
 * "trigger_id" to the data it transfers.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Mongo;

using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Triggers.Commands
{
    public class RemoveTriggerCommand : AbstractCommand 
    {
        private VOTrigger _trigger;

        public override string CommandName
        {
            get { return "removeTrigger"; }
        }

        public RemoveTriggerCommand(VOTrigger trigger)
        {
            _trigger = trigger;
        }

        protected override void ExecuteCommand()
        {
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            // The trigger given to the constructor must not be null, because its Id is read here.
            data.Add("trigger_id", _trigger.Id);
        }
    }
}
