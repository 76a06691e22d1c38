/*
 * Published after the trade slot list is rebuilt from a getTradeSlots reply.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Trade.Messages
{
    public class TradeSlotsChangedMessage : MessageBase
    {
        public TradeSlotsChangedMessage(object sender) : base(sender)
        {
        }
    }
}
