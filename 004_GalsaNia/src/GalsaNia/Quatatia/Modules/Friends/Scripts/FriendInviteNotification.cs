/*
 * Notification that takes only the title from its standard data. The InputField is exposed for the
 * prefab, but ProcessData leaves it untouched.
 */
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{

	public class FriendInviteNotification : AbstractNotification<Modules.Notifications.StandardNotificationData>
	{
	    public Text Title;
	    public InputField InputField;

	    protected override void ProcessData(Quatatia.Modules.Notifications.StandardNotificationData data)
	    {
	        this.Title.text = data.Title;
	    }

	}
}
