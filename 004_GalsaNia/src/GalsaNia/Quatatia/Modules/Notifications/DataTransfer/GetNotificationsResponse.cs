/*
 * Plain list type that the backend's notification array is read into.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Notifications.DataTransfer
{
    public class GetNotificationsResponse : List<VOBackendNotification>
    {
    }
}
