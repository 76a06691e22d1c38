/*
 * Delete-account confirmation popup: ProcessData sets the title and clears the password field,
 * which SettingsWindow.OnDeleteAccountClosed reads once delete is chosen.
 */
using UnityEngine.UI;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Settings.Scripts
{
	public class DeleteAccountNotification : AbstractNotification<StandardNotificationData>
	{
		public Text Title;
		public InputField Password;
		
		protected override void ProcessData (StandardNotificationData data)
		{
			this.Title.text = data.Title;
			this.Password.text = string.Empty;
		}
	}
}
