/*
 * Announces that a popup of PopupType opened; WindowTimeStopper increments that type's open count,
 * which stops time.
 */
using System;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Notifications.Messages
{
    public class PopupOpenedMessage : MessageBase
    {
        public PopupOpenedMessage(object sender, Type popupType) : base(sender)
        {
            PopupType = popupType;
        }

        public Type PopupType
        {
            get;
            private set;
        }
    }
}
