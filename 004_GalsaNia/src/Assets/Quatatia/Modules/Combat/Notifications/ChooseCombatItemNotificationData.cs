/*
 * Carries the title, content, flags and selection callback for the combat item picker, which opens
 * at normal priority as an overlay; the callback receives the chosen product and the skill it
 * should act as.
 */
using GalsaNia.Quatatia.Modules.Notifications;

namespace Assets.Quatatia.Modules.Combat.Notifications {
    public class ChooseCombatItemNotificationData : INotificationData {
        public string Content { get; set; }

        public string Title { get; set; }

        public PopupPriority Priority { get { return PopupPriority.PRIORITY_NORMAL; } }

        public PopupFlag PopupFlags { get; set; }

        public WindowMode WindowMode { get { return WindowMode.ShowOverlay; } }

        public System.Action<GalsaNia.Quatatia.Modules.Items.Products.IUserProduct,GalsaNia.Quatatia.Modules.Combat.Skills.ICombatSkill> OnItemSelected { get; set; }

    }
}
