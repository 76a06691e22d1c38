/*
 * Notification popup for a challenge task. It shows a title and the provider's image, and hands
 * the task to the challenge view.
 */
namespace GalsaNia.Quatatia.Modules.Tasks.Scripts
{
    using GalsaNia.Quatatia.Modules.Notifications;
    using GalsaNia.Quatatia.Modules.Villagers;
    using UnityEngine;
    using UnityEngine.UI;

    public class ChallengeNotification : AbstractNotification<ChallengeNotificationData>
    {
        public Text NotificationTitle;
        public ChallengeViewModel ChallengeView;
        public ProviderImage ProviderImage;

        ITask _task;

        protected override void ProcessData(ChallengeNotificationData data)
        {
            _task = data.Task;
            // Stores the close callback in the base class's field.
            _onClose = data.OnClose;

            if (NotificationTitle != null)
            {
                NotificationTitle.text = data.Title;
            }

            if (ProviderImage != null)
            {
                // Tasks without a provider fall back to the "char_star" image.
                ProviderImage.ProviderId = data.Task.HasProvider() ? data.Task.ProviderId.Value : "char_star";
            }
        }

        protected override void LateInit()
        {
            base.LateInit();
            // Uses the task stored by ProcessData, so that must have run first or the view gets
            // null.
            ChallengeView.Task = _task;
        }
    }
}
