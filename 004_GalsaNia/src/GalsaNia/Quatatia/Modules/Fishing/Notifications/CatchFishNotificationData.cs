/*
 * Settings for the catch popup: a fixed normal priority, a window mode that disables input, and
 * the fishing spot provider whose catchables CatchFishNotification lays out.
 */
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Fishing.Notifications
{
	public class CatchFishNotificationData : INotificationData
	{
		public string Title { get; set; }

		public string Content { get; set; }

		public PopupPriority Priority
		{
			get
			{
				return PopupPriority.PRIORITY_NORMAL;
			}
		}

		public WindowMode WindowMode
		{
			get
			{
				return global::WindowMode.DisableInput;
			}
		}

		public PopupFlag PopupFlags { get; set; }

		public FishingSpotDataProvider DataProvider { get; set; }
	}
}
