/*
 * Shows an error popup filled from ErrorNotificationData's title and content; its Close override
 * does not dismiss the popup but opens the store page through Application.OpenURL instead.
 */
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Error
{
	public class InvalidGameVersionNotification : AbstractNotification<ErrorNotificationData> {

		public Text Title;
		public Text Content;

		protected override void ProcessData(ErrorNotificationData data) {
			this.Title.text = data.Title;
			this.Content.text = data.Content;
		}

		public override void Close ()
		{
			this.OpenStore();
		}

		private void OpenStore() {
			UnityEngine.Application.OpenURL("market://details?id=com.alvario.wonderland");
		}

	}

}
