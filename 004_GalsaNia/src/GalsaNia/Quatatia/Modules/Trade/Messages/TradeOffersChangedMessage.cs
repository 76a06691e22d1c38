/*
 * Published after the offers list is rebuilt from a getOffers reply.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Trade.Messages
{
    public class TradeOffersChangedMessage : MessageBase
    {
        public TradeOffersChangedMessage(object sender) : base(sender)
        {
        }
    }
}
