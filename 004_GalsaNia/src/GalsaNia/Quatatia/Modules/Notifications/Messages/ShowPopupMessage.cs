/*
 * Request to display a popup of PopupType with the given buttons and data;
 * BackendNotificationManager and the Show*Message subclasses publish it. Both constructors only
 * copy references, and the public fields can still be changed after construction.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
namespace GalsaNia.Quatatia.Modules.Notifications.Messages
{
    public class ShowPopupMessage : MessageBase
    {

        public System.Type PopupType;
        public IEnumerable<NotificationButton> Buttons;
        public INotificationData Data;

        public ShowPopupMessage(object sender, NotificationConfig config) : base(sender)
        {
            PopupType = config.Type;
            Buttons = config.Buttons;
            Data = config.Data;
        }
        
        public ShowPopupMessage(object sender, System.Type type, IEnumerable<NotificationButton> buttons, INotificationData data) : base(sender)
        {
            PopupType = type;
            Buttons = buttons;
            Data = data;
        }
    }
}
