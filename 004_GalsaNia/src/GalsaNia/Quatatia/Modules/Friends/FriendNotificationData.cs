/*
 * Standard notification data that also carries the friend it concerns.
 */
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Friends
{
	public class FriendNotificationData : StandardNotificationData
    {
        public IFriend Friend { get; set; }
	}
}
