/*
 * Supplies shop items, reports whether one is locked, and builds the BuyItemCommand for a
 * purchase; modifiedPrice stays null unless a caller overrides it.
 */
using GalsaNia.Quatatia.Modules.Shop.Commands;
using System.Collections.Generic;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Shop
{
    public interface IShopItemProvider
    {
        IEnumerable<IShopItem> GetShopItems();
        BuyItemCommand GetBuyCommand(IShopItem item, uint amount, string seller, IPrice modifiedPrice = null);
        bool IsLocked(IShopItem item);
    }
}
