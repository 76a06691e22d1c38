/*
 * Data for the encounter popup: the met enemy and a callback for an avoided combat, shown at
 * normal priority as an overlay.
 */
using GalsaNia.Quatatia.Modules.Enemies;
using GalsaNia.Quatatia.Modules.Notifications;
using System;

namespace GalsaNia.Quatatia.Modules.Combat.Notifications {
    public class CombatEncounterNotificationData : INotificationData {
        public string Content { get; set; }

        public string Title { get; set; }

        public PopupPriority Priority { get { return PopupPriority.PRIORITY_NORMAL; } }

        public PopupFlag PopupFlags { get; set; }

        public WindowMode WindowMode { get { return WindowMode.ShowOverlay; } }

        public EnemyDataProvider EncounteredEnemy { get; set; }

        public Action OnCombatAvoided { get; set; }

    }
}
