/*
 * Holds a shop item together with its construction plan, so both can travel as one object.
 */
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Trader;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Shop
{
	public class ShopItemWrapper
	{
		public IShopItem Item { get; set; }
		public IConstructionPlan ConstructionPlan { get; set; }
	}
}
