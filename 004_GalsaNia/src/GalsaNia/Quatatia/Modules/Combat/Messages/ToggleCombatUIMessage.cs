/*
 * Bus message asking to show or hide the combat UI, carrying the visibility flag and the
 * combatants involved.
 */
using GalsaNia.Core.Messages;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Combat.Messages {
    public class ToggleCombatUIMessage : MessageBase {
        public ToggleCombatUIMessage(object sender, bool visible, IEnumerable<ICombatant> combatants) : base(sender) {
            Visible = visible;
            Combatants = combatants;
        }

        public IEnumerable<ICombatant> Combatants { get; private set; }
        public bool Visible { get; private set; }
    }
}
