/*
 * Published by BaseTradeManager after the server reports a successful cancellation.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Trade.Messages
{
    public class TradeOfferCanceledMessage : MessageBase
    {
        public TradeOfferCanceledMessage(object sender) : base(sender)
        {
        }
    }
}
