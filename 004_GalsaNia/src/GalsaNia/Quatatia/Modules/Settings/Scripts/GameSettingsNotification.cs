/*
 * A game settings popup and its data. ProcessData copies a settings object into the toggles, and
 * SettingsWindow.OnSaveSettings reads the toggles back when save is pressed. The caller sets Title
 * and Settings; priority and window mode are fixed.
 */
using UnityEngine.UI;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Core.Service;


namespace GalsaNia.Quatatia.Modules.Settings.Scripts
{
	public class GameSettingsNotification : AbstractNotification<GameSettingsNotificationData>
	{
		public Text Title;
		public Toggle VisitorsNone;
		public Toggle VisitorsMedium;
		public Toggle VisitorsHigh;
		public Toggle Animations;
		public Toggle Effects;
		public Toggle BlockMiniquests;
		public Toggle BlockInvites;


		protected override void ProcessData (GameSettingsNotificationData data)
		{
			this.Title.text = data.Title;
			// The Animations and BlockInvites toggles show inverted flags: Animations is on when
			// AnimationsDisabled is false, and BlockInvites is on when AllowFriendRequests is
			// false.
			Animations.isOn = !data.Settings.AnimationsDisabled;
			// Only the Miniquests filter level checks this toggle; any other level leaves it
			// unchecked.
			BlockMiniquests.isOn = data.Settings.PopupNotificationFilterLevel == NotificationFilter.Miniquests;
			BlockInvites.isOn = !data.Settings.AllowFriendRequests;
		}
	}

	public class GameSettingsNotificationData : INotificationData
	{
		#region INotificationData implementation

		public string Title
		{
			get;
			set;
		}
		public string Content
		{
			get;
			set;
		}
		public PopupPriority Priority
		{
			get
			{
				return PopupPriority.PRIORITY_NORMAL;
			}
		}

		#endregion

		public ISettings Settings
		{
			get;
			set;
		}

		#region INotificationData implementation

		public PopupFlag PopupFlags
		{
			
			get;
			set;
		}

		public WindowMode WindowMode
		{
			get
			{
				return WindowMode.ShowOverlay;
			}
		}

		#endregion
	}
}
