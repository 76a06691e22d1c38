/*
 * Trader service that reads offers, trades and product choices, builds and rerolls offers, and
 * sells shop items from inventory slots. It loads a GetTradesAndOffersResponse and prices items or
 * product templates per TraderAction.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Modules.Trader.DataTransfer;
using GalsaNia.Quatatia.Modules.Trader.Products;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Trader
{
    public interface ITraderManager
    {
        IEnumerable<VOTraderOffer> GetOffers();
        IEnumerable<VOTraderTrade> GetTrades();
        IEnumerable<IProductTemplate> ProductsToChooseFrom();
        IEnumerable<IProductTemplate> SpecialProducts();
        /// <summary>
        /// offerseed defaults to -1 and avoidDuplicateRolls to false; the result is a List rather
        /// than an IEnumerable.
        /// </summary>
        List<VOTraderOffer> CreateOffers(int offerseed = -1, bool avoidDuplicateRolls = false);
        void RefreshOffers();
        void ReRollOffers();
        void SellItem(IShopItem item, uint amount, IInventorySlot slot);
        void SetTradesAndOffers(GetTradesAndOffersResponse traderStore);
        void UpdateItem(string productId, int changedAmount, TraderAction action);
        IPrice GetTraderPrice(IShopItem item, TraderAction action);
        IPrice GetTraderPrice(IProductTemplate product, TraderAction action);
    }

    /// <summary>
    /// Trade is 0 and Offer is 1; UpdateItem and both GetTraderPrice overloads take this value.
    /// </summary>
    public enum TraderAction
    {
        Trade,
        Offer
    }
}
