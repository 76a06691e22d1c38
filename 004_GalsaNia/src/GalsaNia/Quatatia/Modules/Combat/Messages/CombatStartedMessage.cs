/*
 * Bus message marking that a combat started; it carries only the sender.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Combat.Messages {
    public class CombatStartedMessage : MessageBase {
        public CombatStartedMessage(object sender) : base(sender) { }
    }
}
