/*
 * Backend notification routing. Handlers are registered per int type and map a
 * VOBackendNotification to a NotificationConfig. RefreshNotifications and three
 * SetNotificationFetched overloads act on notifications by MongoId, adding parameters and then a
 * completion callback.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Notifications.DataTransfer;

namespace GalsaNia.Quatatia.Modules.Notifications
{
    public delegate NotificationConfig BackendNotificationHandler(VOBackendNotification notification);

    public interface IBackendNotificationManager
    {
        void AddNotificationHandler(int type, BackendNotificationHandler handler);

        void RefreshNotifications();

        void SetNotificationFetched(MongoId id);

        void SetNotificationFetched(MongoId id, Dictionary<string, object> param);
        void SetNotificationFetched(MongoId id, Dictionary<string, object> param, NotificationFetchedHandler onFetched);
    }
}
