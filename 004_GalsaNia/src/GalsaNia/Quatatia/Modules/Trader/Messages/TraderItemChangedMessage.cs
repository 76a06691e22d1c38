using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Trader;

namespace GalsaNia.Quatatia.Modules.Trader.Messages
{
    /// <summary>
    /// The payload of a TraderItemChangedMessage.
    /// Can be a either a VOTraderOffer or a VOTraderTrade.
    /// </summary>
    public class TraderItemChangedMessage : MessageBase
    {
        /// <summary>
        /// Item is either a VOTraderOffer or a VOTraderTrade; views compare it by reference.
        /// </summary>
        public TraderItemChangedMessage(object sender, ITraderItem item, TraderAction action) : base(sender)
        {
            this.TraderAction = action;
            
            Item = item;
        }

        public TraderAction TraderAction { get; private set; }

        public ITraderItem Item { get; private set; }
    }
}
