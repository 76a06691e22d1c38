/*
 * Notification payload for the daily map result popup, which is shown as an overlay with default
 * flags and normal priority.
 */
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.DailyMap.Portal.Commands;

namespace GalsaNia.Quatatia.Modules.DailyMap.Scripts
{
	public class DailyMapResultData : INotificationData
	{
		public PopupFlag PopupFlags
        {
            get { return PopupFlag.Default; }
        }

        public PopupPriority Priority
        {
            get { return PopupPriority.PRIORITY_NORMAL; }
        }

		public WindowMode WindowMode
        {
            get { return global::WindowMode.ShowOverlay; }
        }

		public string Title { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// When this is null, the popup waits for the server's result message instead of showing a
        /// result at once.
        /// </summary>
        public DailyMapXpData Result { get; set; }
	}
}
