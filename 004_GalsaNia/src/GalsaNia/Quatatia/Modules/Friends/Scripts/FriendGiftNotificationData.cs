/*
 * Data type for FriendGiftNotification that adds nothing to BackendNotificationData.
 */
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
    public class FriendGiftNotificationData : BackendNotificationData
    {
    }
}
