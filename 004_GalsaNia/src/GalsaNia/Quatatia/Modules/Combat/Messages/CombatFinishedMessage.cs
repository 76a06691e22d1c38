/*
 * Bus message sent when a combat ends, carrying the sender and whether it was won.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Combat.Messages {
    public class CombatFinishedMessage : MessageBase {
        public CombatFinishedMessage(object sender, bool victory) : base(sender) {
            Victory = victory;
        }

        public bool Victory { get; private set; }
    }
}
