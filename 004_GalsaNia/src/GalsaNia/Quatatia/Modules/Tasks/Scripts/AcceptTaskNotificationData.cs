/*
 * Data passed to AcceptTaskNotification: EntityTaskModule fills Title, Task and, for hand-ins,
 * OnClose. Priority and WindowMode are fixed to normal priority and overlay mode for every
 * instance.
 */
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Tasks;

namespace GalsaNia.Quatatia.Modules.Tasks.Scripts
{
    public class AcceptTaskNotificationData : INotificationData
    {
        public string Title { get; set; }

        public string Content { get; set; }

        public PopupPriority Priority
        {
            get { return PopupPriority.PRIORITY_NORMAL; }
        }

        public PopupFlag PopupFlags { get; set; }

        public WindowMode WindowMode
        {
            get { return WindowMode.ShowOverlay; }
        }

        public NotificationDelegate OnClose { get; set; }

        public ITask Task { get; set; }
    }
}
