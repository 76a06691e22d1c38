/*
 * Shop service where item providers are registered and removed under a ShopItemType. It lists
 * items, buys with an optional price override and command callback, and sells either from slots or
 * through HandleSale.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Shop
{
	public interface IShopManager
	{
	    /// <summary>
	    /// Deregistration takes the same provider and type pair as registration.
	    /// </summary>
	    void RegisterShopItemProvider(IShopItemProvider provider, ShopItemType type);
	    void DeregisterShopItemProvider(IShopItemProvider provider, ShopItemType type);
        IEnumerable<IShopItem> GetItems();

        void BuyItem(IShopItem item, uint amount, string seller, IPrice modifiedPrice = null, Action<AbstractCommand> commandCallback = null);
        void SellFromSlot(IEnumerable<SellFromSlotItem> sellItems);
        /// <summary>
        /// When omitted, HandleSale's limit defaults to int.MaxValue and its callback to null.
        /// </summary>
        void HandleSale(IShopItem item, string sellerId, IBasePrice price, int limit = int.MaxValue, Action<AbstractCommand> callback = null);
    }
}
