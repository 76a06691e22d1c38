/*
 * Fulfilled when a given trigger has been executed. On registration it counts as done if the
 * trigger manager no longer lists that trigger as active. After that, each trigger-executed
 * message for that id adds one to Progress.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Triggers.Messages;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class TriggerExecutedCondition : VOCondition
    {
        public TriggerExecutedCondition()
        {
        }

        public string trigger_id
        {
            get;
            set;
        }

        private ITriggerManager _triggerManager;

        protected override int CalcProgress()
        {
            // An id missing from the active list gives 1, because executed non-repeating triggers
            // are removed from that list; an id that never existed also gives 1.
            return _triggerManager.GetTriggerById(trigger_id) == null ? 1 : 0;
        }

        protected override void Init()
        {
            _triggerManager = ServiceLocator.Instance.GetService<ITriggerManager>();
            Subscribe(_bus.Subscribe<TriggerExecutedMessage>(OnTriggerExecuted));
        }

        private void OnTriggerExecuted(TriggerExecutedMessage msg)
        {
            if (msg.Trigger.Id == trigger_id)
            {
                Progress++;
            }
        }
    }
}
