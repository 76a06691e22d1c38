/*
 * Bus message carrying a sender and the handled combatant, exposed as User.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Combat.Messages {
    public class CombatantHandledMessage : MessageBase {
        public CombatantHandledMessage(object sender, ICombatant user) : base(sender) {
            User = user;
        }

        public ICombatant User { get; private set; }
    }
}
