/*
 * Basic sale entry that pairs a shop item with an amount.
 */
namespace GalsaNia.Quatatia.Modules.Shop
{
	public class SellItemWrapper : ISellItem

	{
		public IShopItem ShopItem { get; set; }

		public uint Amount { get; set; }


	}
}
