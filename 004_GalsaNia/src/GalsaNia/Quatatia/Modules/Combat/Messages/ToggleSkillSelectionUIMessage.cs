/*
 * Bus message toggling the skill selection UI for one combatant, carrying a visibility flag and
 * the OnSkillAndTargetSelected callback handed to that UI.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Combat;
using GalsaNia.Quatatia.Modules.Combat.Skills;

namespace GalsaNia.Quatatia.Modules.Combat.Messages {
    public class ToggleSkillSelectionUIMessage : MessageBase {
        public ToggleSkillSelectionUIMessage(object sender, bool visible, ICombatant combatant, OnSkillAndTargetSelected onSelectionDone) : base(sender) {
            Visible = visible;
            Combatant = combatant;
            OnSelectionDone = onSelectionDone;
        }

        public ICombatant Combatant { get; private set; }

        public OnSkillAndTargetSelected OnSelectionDone { get; private set; }

        public bool Visible { get; private set; }
    }
}
