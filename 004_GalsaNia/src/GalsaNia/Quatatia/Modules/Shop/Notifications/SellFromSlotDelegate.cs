/*
 * Callback signature carrying the item, the unsigned amount and the inventory slot of a sale.
 */
using GalsaNia.Quatatia.Modules.Inventory;

namespace GalsaNia.Quatatia.Modules.Shop.Notifications
{
    public delegate void SellFromSlotDelegate(IShopItem item, uint amount, IInventorySlot slot);
}
