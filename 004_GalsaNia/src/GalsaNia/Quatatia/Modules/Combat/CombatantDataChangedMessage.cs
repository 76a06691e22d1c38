/*
 * Bus message announcing that data of one combatant changed, carrying the sender and that
 * combatant.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Combat {
    public class CombatantDataChangedMessage : MessageBase {
        public CombatantDataChangedMessage(object sender, ICombatant combatant) : base(sender) {
            Combatant = combatant;
        }

        public ICombatant Combatant { get; private set; }
    }
}
