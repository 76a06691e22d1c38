/*
 * Holds a product template together with a current amount and a maximum amount.
 */
using GalsaNia.Quatatia.Modules.Items.Products;

namespace GalsaNia.Quatatia.Modules.Minimap.Scripts
{
	public class MiniMapItemLootData
	{
		public IProductTemplate ProductTemplate { get; set; }
		public int CurrentAmount { get; set; }
		public int MaxAmount { get; set; }
	}
}
