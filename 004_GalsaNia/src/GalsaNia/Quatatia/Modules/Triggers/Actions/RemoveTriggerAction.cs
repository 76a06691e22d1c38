/*
 * Trigger action that looks up the trigger named by trigger_id through the trigger manager and
 * removes it. An id with no matching trigger does nothing.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [Serializable]
    public class RemoveTriggerAction : VOAction
    {

        public RemoveTriggerAction()
        {
        }

        /// <summary>
        /// Keeps the lower-case name as written, which is also the key it is serialized under.
        /// </summary>
        public string trigger_id { get; set; }

        public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
        {
            ITriggerManager triggerManager = ServiceLocator.Instance.GetService<ITriggerManager>();
            VOTrigger trigger = triggerManager.GetTriggerById(trigger_id);
            if (trigger != null)
            {
                triggerManager.RemoveTrigger(trigger);
            }
        }
    }
}
