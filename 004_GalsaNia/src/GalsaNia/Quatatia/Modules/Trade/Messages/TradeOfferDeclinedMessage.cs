/*
 * Published by BaseTradeManager once a declineOffer reply arrives, whatever that reply contains.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Trade.Messages
{
    public class TradeOfferDeclinedMessage : MessageBase
    {
        public TradeOfferDeclinedMessage(object sender) : base(sender)
        {
        }
    }
}
