/*
 * A shop item paired with a settable unsigned amount to sell.
 */
namespace GalsaNia.Quatatia.Modules.Shop
{
	public interface ISellItem
	{
	    IShopItem ShopItem { get; set; }
        uint Amount { get; set; }
    }    
}
