/*
 * Data for the achievement-unlocked popup. AchievementFinishedCommand sets the title and trophy
 * sprite, while priority is fixed to normal and window mode to none. PopupFlags can be set but the
 * command leaves it at its default.
 */
using GalsaNia.Quatatia.Modules.Notifications;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Achievements.Notifications
{
    public class AchievementUnlockedNotificationData : INotificationData
    {
        public string Content { get; set; }
        public string Title { get; set; }
        public Sprite TrophyIcon { get; set; }

        #region INotificationData Members

        public PopupPriority Priority
        {
            get { return PopupPriority.PRIORITY_NORMAL; }
        }

        public PopupFlag PopupFlags { get; set; }

        public WindowMode WindowMode
        {
            get { return WindowMode.None; }
        }

        #endregion
    }

}
