/*
 * Bus message with only a sender, signalling a combat about to finish.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Combat.Messages {
    public class CombatWillFinishMessage : MessageBase {

        public CombatWillFinishMessage(object sender) : base(sender) {
        }
    }
}
