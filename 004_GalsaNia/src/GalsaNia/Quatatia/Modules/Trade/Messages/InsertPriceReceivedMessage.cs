/*
 * Bus message carrying the insert price for a personal offer, together with its identifier, as
 * returned by the getInsertPrice call.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Trade.Messages
{
    public class InsertPriceReceivedMessage : MessageBase
    {
        public string Identifier { get; private set; }
        public IPrice Price { get; private set; }

        public InsertPriceReceivedMessage(object sender, string identifier, IPrice price) : base(sender)
        {
            Identifier = identifier;
            Price = price;
        }
    }
}
