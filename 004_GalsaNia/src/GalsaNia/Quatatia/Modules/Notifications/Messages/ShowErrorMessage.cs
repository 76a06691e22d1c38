/*
 * Popup request for an error: a StandardNotification with one localized OK button, the error icon
 * and error priority. A null title falls back to the localized "general_error" text.
 */
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Notifications.Messages
{
    public class ShowErrorMessage : ShowPopupMessage
    {

        public ShowErrorMessage(object sender, string text, string title = null) : base(sender,
            new NotificationConfig(typeof(StandardNotification), new[] { new NotificationButton(Loca.Get("alert_button_ok")) },
            new StandardNotificationData { Title = title != null ? title : Loca.Get("general_error"), Content = text, Icon = Icons.ERROR, Priority=PopupPriority.PRIORITY_ERROR }))
        { }

    }
}
