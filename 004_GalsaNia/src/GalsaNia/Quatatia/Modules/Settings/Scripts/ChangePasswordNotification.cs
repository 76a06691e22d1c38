/*
 * Change-password popup: ProcessData sets the title and clears the old and new password fields
 * each time data arrives, so no earlier input remains.
 */
using UnityEngine.UI;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Settings.Scripts
{
	public class ChangePasswordNotification : AbstractNotification<StandardNotificationData>
	{
		public Text Title;
		public InputField OldPassword;
		public InputField NewPassword;

		protected override void ProcessData (StandardNotificationData data)
		{
			this.Title.text = data.Title;
			this.OldPassword.text = string.Empty;
			this.NewPassword.text = string.Empty;
		}
	}
}
