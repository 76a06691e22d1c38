/*
 * Data for a challenge notification popup. Its priority and window mode are fixed, and the title,
 * flags, close callback and task are set by the caller.
 */
namespace GalsaNia.Quatatia.Modules.Tasks.Scripts
{
    using GalsaNia.Quatatia.Modules.Notifications;
    using GalsaNia.Quatatia.Modules.Villagers;

    public class ChallengeNotificationData : INotificationData
    {
        public string Title { get; set; }

        public string Content { get; set; }

        /// <summary>
        /// Fixed at normal priority for every challenge notification.
        /// </summary>
        public PopupPriority Priority { get { return PopupPriority.PRIORITY_NORMAL; } }
        public PopupFlag PopupFlags { get; set; }

		public WindowMode WindowMode {
			get {
				// Always shown as an overlay, regardless of what the caller sets.
				return WindowMode.ShowOverlay;
			}
		}

		public NotificationDelegate OnClose { get; set; }
        public ITask Task { get; set; }
    }
}
