/*
 * Bus message a WorldTrigger publishes with itself as sender. PlayerInTrigger is true on enter and
 * false on exit or when the trigger is disabled.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Modules.Atmo.Trigger
{
	public class PlayerEnteredWorldTriggerMessage : MessageBase
    {
        public PlayerEnteredWorldTriggerMessage(WorldTrigger sender, bool playerInTrigger) : base(sender)
        {
            Trigger = sender;
            PlayerInTrigger = playerInTrigger;
        }

        public WorldTrigger Trigger { get; private set; }
        public bool PlayerInTrigger{ get; private set; }
    }
}
