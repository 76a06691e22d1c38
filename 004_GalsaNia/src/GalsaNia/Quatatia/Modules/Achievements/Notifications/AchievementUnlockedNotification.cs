/*
 * Popup that shows a localized header plus the level title and trophy sprite from its data. Init
 * starts a timer with 3, and the first tick closes the popup.
 */
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Achievements.Notifications
{
	public class AchievementUnlockedNotification : AbstractNotification<AchievementUnlockedNotificationData>
    {
        public Text PopupTitle;
        public Text AchievementTitle;
        public Image TrophyImage;
        
        protected override void ProcessData(AchievementUnlockedNotificationData data)
        {
            PopupTitle.text = Loca.Get("popup_title_achievement_unlocked");
            AchievementTitle.text = data.Title;
            TrophyImage.sprite = data.TrophyIcon;
        }

        protected override void Init()
        {
            StartTimer(3);
        }

        protected override void OnTimerTick()
        {
            Close();
        }
    }
}
