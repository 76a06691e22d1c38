/*
 * Notification data for received gifts: the gift sequence plus a content title shown in its own
 * label.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
    public class FriendGiftReceivedNotificationData : BackendNotificationData
    {
        public IEnumerable<FriendGift> Gifts { get; set; }
        public string ContentTitle { get; set; }
    }
}
