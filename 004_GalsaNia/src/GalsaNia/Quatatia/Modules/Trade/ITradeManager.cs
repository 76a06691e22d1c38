/*
 * Trade service generic over any ITradable, with refreshable slots and offers. It creates a trade
 * from an insert price, a slot type, a random flag and a friend, and it accepts, declines or
 * cancels offers.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Trade
{
    public interface ITradeManager<TTradable> where TTradable : ITradable
    {
        IEnumerable<VOTradeSlot<TTradable>> TradeSlots { get; }
        IEnumerable<VOTradeOffer<TTradable>> Offers { get; }

        void RefreshTradeSlots();
        void RefreshOffers();
        void Trade(TTradable offer, TTradable request, IPrice insertPrice, string slotType, bool randomTrade, IFriend friend);
        void AcceptOffer(VOTradeOffer<TTradable> offer, IPrice insertPrice, string slotType);
        void DeclineOffer(VOTradeOffer<TTradable> offer);
        /// <summary>
        /// Cancelling needs only the integer offer id.
        /// </summary>
        void CancelOffer(int offerId);
        void GetInsertPrice();
    }
}
