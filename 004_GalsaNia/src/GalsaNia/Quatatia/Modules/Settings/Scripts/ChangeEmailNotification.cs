/*
 * Change-email popup: ProcessData copies the title and clears both input fields, so nothing typed
 * during an earlier showing stays visible.
 */
using UnityEngine.UI;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Settings.Scripts
{
	public class ChangeEmailNotification : AbstractNotification<StandardNotificationData>
	{
		public Text Title;
		public InputField Email;
		public InputField Password;

		protected override void ProcessData (StandardNotificationData data)
		{
			this.Title.text = data.Title;
			this.Email.text = string.Empty;
			this.Password.text = string.Empty;
		}
	}
}
