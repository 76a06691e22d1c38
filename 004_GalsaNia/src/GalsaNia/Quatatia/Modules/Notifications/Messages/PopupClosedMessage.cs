/*
 * Announces that a popup of PopupType closed; WindowTimeStopper decrements that type's open count
 * when it receives it.
 */
using GalsaNia.Core.Messages;
using System;

namespace GalsaNia.Quatatia.Modules.Notifications.Messages
{
    public class PopupClosedMessage : MessageBase
    {
        public PopupClosedMessage(object sender, Type popupType) : base(sender)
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
