/*
 * Highest-priority yes/no popup: a StandardNotification with a localized Yes button that carries
 * yesDelegate and a localized No button that has no handler.
 */
namespace GalsaNia.Quatatia.Modules.Notifications.Messages
{
    public class ShowTextMessageYesNo : ShowPopupMessage
    {
        /// <summary>
        /// The buttons are ordered Yes, then No. Clicking No only closes the notification, because
        /// NotificationButton closes first and then runs a handler only when one was given. A null
        /// yesDelegate makes Yes behave the same way.
        /// </summary>
        public ShowTextMessageYesNo(object sender,
                               string text,
                               string title,
                               string icon,
                               NotificationButton.NotificationDelegate yesDelegate) : base(sender, new NotificationConfig(typeof(StandardNotification),
                                                                                                          new []{ new NotificationButton(Services.Loca.Get("alert_button_yes"), yesDelegate) ,
                                                                                                                  new NotificationButton(Services.Loca.Get("alert_button_no")) },
                                                                                                          new StandardNotificationData
                                                                                                          {
                                                                                                              Title = title,
                                                                                                              Content = text,
                                                                                                              Icon = icon,
                                                                                                              Priority = PopupPriority.PRIORITY_HIGHEST
                                                                                                          }))
        {

        }
    }
}
