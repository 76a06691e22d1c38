/*
 * Turns backend news notifications into popup configs. On initialization, NewsManager registers
 * handlers for three notification types with the backend notification manager. Plain news goes to
 * HandleNews, which builds a NewsNotification. The forced and advert types both go to
 * HandleCrossPromotion, which builds a CrossPromotionNotification. Each handler reads fixed keys
 * from the notification's Params and keeps the backend id on the data it builds.
 */
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.News;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.Notifications.DataTransfer;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using Newtonsoft.Json;
using Alvario.Stonies.Tracking.CrossPromotion;

namespace GalsaNia.Quatatia.Modules.Notifications
{
    public class NewsManager : InitializableService
    {
        /// <summary>
        /// These values must equal the numeric Type values the backend sends;
        /// BackendNotificationManager drops a notification whose type has no registered handler.
        /// </summary>
        private const int EN_NOTIFICATION_TYPE_TEXT_NEWS_ADVERT = 183;
        private const int EN_NOTIFICATION_TYPE_TEXT_NEWS_FORCED = 182;
        private const int EN_NOTIFICATION_TYPE_TEXT_NEWS = 181;

        private IBackendNotificationManager _notifications;

        public NewsManager(IMessageBus messageBus, IBackendNotificationManager notifications) : base(messageBus)
        {
            _notifications = notifications;
        }

        public override int PriorityNum
        {
            get
            {
                return 8;
            }
        }

        protected override void InitializeSelf()
        {
            _notifications.AddNotificationHandler(EN_NOTIFICATION_TYPE_TEXT_NEWS_ADVERT, HandleCrossPromotion);
            _notifications.AddNotificationHandler(EN_NOTIFICATION_TYPE_TEXT_NEWS_FORCED, HandleCrossPromotion);
            _notifications.AddNotificationHandler(EN_NOTIFICATION_TYPE_TEXT_NEWS, HandleNews);
            IsInitializedSelf = true;
        }

        /// <summary>
        /// An empty "background" param yields a null Background, which makes NewsNotification show
        /// its default background. Otherwise the value is prefixed with "/assets/", so "news1.png"
        /// becomes "/assets/news1.png", and NewsNotification later puts the CDN base URL in front
        /// of it.
        /// </summary>
        public NotificationConfig HandleNews(VOBackendNotification notification)
        {

            return
                new NotificationConfig(
                    typeof (NewsNotification),
                    new []{ new NotificationButton(Loca.Get("alert_button_ok"), (not) => { not.Close(); }, NotificationButtonType.Blue)},
                    new NewsData
                    {
                        Id = notification.Id,
                        Background = string.IsNullOrEmpty(notification.Params["background"].ToString()) ? null : "/assets/" +notification.Params["background"],
                        Content = notification.Params["body"].ToString(),
                        Title = notification.Params["title"].ToString(),
                    });
        }

        /// <summary>
        /// Unlike HandleNews, this handler adds the "/assets/" prefix to the advert image path with
        /// no empty check. Its OK button calls the CrossPromotionNotification's OnOkay.
        /// </summary>
        public NotificationConfig HandleCrossPromotion(VOBackendNotification notification)
        {
            return new NotificationConfig(
                    typeof(CrossPromotionNotification),
                    new[] { new NotificationButton(Loca.Get("alert_button_ok"), not => (not as CrossPromotionNotification).OnOkay(), NotificationButtonType.Blue) },
                    new CrossPromotionNotificationData
                    {
                        Id = notification.Id,
                        ImageUrl = "/assets/" + notification.Params["advert_background"],
                        Link = notification.Params["advert_linktarget"].ToString(),
                        ColorValue = notification.Params["advert_bgcolor"].ToString(),
                    }
                );
        }

        protected override void DeInitializeSelf()
        {
        }
    }
}
