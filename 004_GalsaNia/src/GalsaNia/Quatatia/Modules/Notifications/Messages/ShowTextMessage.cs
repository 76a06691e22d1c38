/*
 * Convenience popup request that builds a StandardNotification from a text and a title, with an
 * optional icon, buttons and close callback, always at the highest priority.
 */
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Notifications.Messages
{
    /// <summary>
    /// Text popup at the highest priority. If no buttons are given, it gets a single OK button;
    /// without an icon the popup shows its default one.
    /// </summary>
    public class ShowTextMessage : ShowPopupMessage
    {
        /// <summary>
        /// Only a null buttons argument gets the default localized OK button; an empty array is
        /// kept as given, which produces a popup with no buttons. onClose is stored as the data's
        /// OnClose, and a null icon is passed through unchanged. The title is not given a fallback,
        /// unlike ShowErrorMessage.
        /// </summary>
        public ShowTextMessage(object sender,
                               string text,
                               string title,
                               string icon = null,
                               NotificationButton[] buttons=null,
                               bool showInForeignPark = false,
                               NotificationDelegate onClose = null) : base(sender, new NotificationConfig(typeof(StandardNotification), 
                                                                                                          buttons ?? new[] { new NotificationButton(Loca.Get("alert_button_ok")) }, 
                                                                                                          new StandardNotificationData 
                                                                                                            { 
                                                                                                                Title = title, 
                                                                                                                Content = text, 
                                                                                                                Icon = icon,
                                                                                                                PopupFlags = showInForeignPark ? PopupFlag.None : PopupFlag.None,
                                                                                                                OnClose = onClose,
                                                                                                                Priority = PopupPriority.PRIORITY_HIGHEST
                                                                                                            }))
        {
            
        }

    }
}
