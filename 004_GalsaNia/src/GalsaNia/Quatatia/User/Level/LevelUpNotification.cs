/*
 * Level-up popup that writes the localized new-level text, sends a LevelUp tracking event, and
 * closes itself three seconds after Init.
 */
using System.Collections;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Services;
using UnityEngine.UI;
using GalsaNia.Quatatia.Payment.Store;

namespace GalsaNia.Quatatia.User.Level
{
	public class LevelUpNotification : AbstractNotification<LevelUpNotificationData>
	{
		public Text LevelUpTitle;
		public Text LevelUp;
		
		protected override void ProcessData (LevelUpNotificationData data)
		{
			LevelUp.text = Loca.Get("new_level_text", new string[] { "level", data.NewLevel.Level.ToString()});
			
			MobileAppTrackingManager.TrackEvent(MobileAppTrackingManager.Events.LevelUp, data.NewLevel.Level);
		}
		
		protected override void Init ()
		{
			base.Init();
			
			// Starting the coroutine by name only works because the string matches the method
			// name; renaming Hide stops the auto-close.
			StartCoroutine("Hide");
		}

		private IEnumerator Hide()
		{
			yield return new UnityEngine.WaitForSeconds(3f); 
			Close();
		}
	}
}
