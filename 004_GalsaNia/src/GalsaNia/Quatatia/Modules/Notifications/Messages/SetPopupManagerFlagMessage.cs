/*
 * Message asking for one PopupFlag to be switched on or off, as EnableFlag says; both values are
 * fixed when the message is built.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Notifications.Messages
{
    public class SetPopupManagerFlagMessage : MessageBase
    {
        public SetPopupManagerFlagMessage(object sender, PopupFlag flag, 
            bool enableFlag) 
            : base(sender)
        {
            Flag = flag;
            EnableFlag = enableFlag;
        }

        public PopupFlag Flag
        {
            get;
            private set;
        }

        public bool EnableFlag
        {
            get;
            private set;
        }
    }
}
