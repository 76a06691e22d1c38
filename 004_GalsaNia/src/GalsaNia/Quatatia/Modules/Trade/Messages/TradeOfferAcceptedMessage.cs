/*
 * Bus message with no payload beyond its sender, for an accepted trade offer.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Trade.Messages
{
    public class TradeOfferAcceptedMessage : MessageBase
    {
        public TradeOfferAcceptedMessage(object sender) : base(sender)
        {
        }
    }
}
