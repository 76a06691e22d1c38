/*
 * Bus message with only a sender, for an inserted trade offer.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Trade.Messages
{
    public class TradeOfferInserted : MessageBase
    {
        public TradeOfferInserted(object sender) : base(sender)
        {
        }
    }
}
