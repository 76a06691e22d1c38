/*
 * Popup data for LevelUpNotification with fixed normal priority and no window mode. LevelUpCommand
 * passes the live UserLevel as NewLevel, so it reflects later level changes.
 */
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.User.Level
{
	public class LevelUpNotificationData : INotificationData
	{
		public LevelUpNotificationData ()
		{
		}

		public string Content { get; set; }
		public string Title { get; set; }
		
		public PopupPriority Priority { get{ return PopupPriority.PRIORITY_NORMAL; } }

		public PopupFlag PopupFlags { get; set; }
		

		public ILevel NewLevel { get; set; } 

		public global::WindowMode WindowMode {
			get { return global::WindowMode.None;}
		}
	}
}
