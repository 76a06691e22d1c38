/*
 * Info popup that ignores its data; it fills its four labels from the current user of IUserManager
 * and from the game version in Bootstrap.
 */
using UnityEngine.UI;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Settings.Scripts
{
	public class GameInfoNotification : AbstractNotification<StandardNotificationData>
	{
		public Text UserIDValue;
		public Text UserNameValue;
		public Text GameVersionValue;
		public Text SupportIDValue;

		private IUser _user;
		
		protected override void ProcessData (StandardNotificationData data)
		{
			_user = ServiceLocator.Instance.GetService<IUserManager>().User;
			// The version goes to Loca.Get as a name and value pair, "version" and then the
			// number, for insertion into the localized text.
			GameVersionValue.text = Loca.Get("settings_game_version", new string [] {"version", Bootstrap.GameVersion.ToString()});
			UserIDValue.text = _user.Id.ToString();
			UserNameValue.text = _user.Username;
			SupportIDValue.text = _user.SupportId;
		}
	}
}
