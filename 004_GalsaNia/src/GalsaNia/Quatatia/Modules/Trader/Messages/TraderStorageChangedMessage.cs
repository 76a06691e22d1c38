/*
 * Bus message announcing that trader storage changed, carrying the TraderAction that caused the
 * change.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Trader.Messages
{
    public class TraderStorageChangedMessage : MessageBase
    {
        public TraderStorageChangedMessage(object sender, TraderAction action) : base(sender)
        {
            this.TraderAction = action;
        }

        public TraderAction TraderAction { get; private set; }
    }
}
