/*
 * News popup data: backend notification data plus an optional background path, where null means
 * the default background.
 */
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.News
{
    public class NewsData : BackendNotificationData
    {

        public string Background
        {
            get;
            set;
        }
    }
}
