/*
 * Data handed to both portal popups: title, content and the portal module, with fixed normal
 * priority and overlay window mode; only the popup flags can be set.
 */
using GalsaNia.Quatatia.Modules.Notifications;


namespace GalsaNia.Quatatia.Modules.DailyMap.Portal.Scripts
{
	public class PortalNotificationData : INotificationData
	{
		public PortalNotificationData() { }

		public string Title { get; set; }
		public string Content { get; set; }
		public PortalModule Portal { get; set; }

		public PopupPriority Priority {
			get {
				return PopupPriority.PRIORITY_NORMAL;
			}
		}

		public WindowMode WindowMode {
			get {
				return global::WindowMode.ShowOverlay;
			}
		}

		public PopupFlag PopupFlags { get; set; }
	}
}
