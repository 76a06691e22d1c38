/*
 * Backend notification data that carries the id of a friend invite.
 */
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Notifications;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Friends
{
	public class FriendInviteNotificationData : BackendNotificationData
    {
        public MongoId InviteId { get; set; }
	}
}
