/*
 * Sale entry that also records the inventory slot the goods come from.
 */
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Trader;

namespace GalsaNia.Quatatia.Modules.Shop
{
	public class SellFromSlotItem: SellItemWrapper
	{
		public IInventorySlot InventorySlot { get; set;}
	}
}
