/*
 * Slot-based sale entry that also carries the trader item.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Trader;

namespace GalsaNia.Quatatia.Modules.Shop
{
	public class SellTraderItem: SellFromSlotItem
	{
		public ITraderItem TraderItem { get; set; }

	}
}
