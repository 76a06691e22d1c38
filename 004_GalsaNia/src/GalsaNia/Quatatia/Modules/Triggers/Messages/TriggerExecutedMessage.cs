using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Triggers.Messages
{
    /**
     * Sent, when a trigger has been executed by the SetTriggerExecutedCommand
     * */
    public class TriggerExecutedMessage : MessageBase
    {
        /// <summary>
        /// Published by SetTriggerExecutedCommand after the trigger's actions and condition cleanup
        /// have run.
        /// </summary>
        public TriggerExecutedMessage (object sender, VOTrigger trigger) : base (sender)
        {
            Trigger = trigger;
        }

        public VOTrigger Trigger { get; private set; }
    }
}
