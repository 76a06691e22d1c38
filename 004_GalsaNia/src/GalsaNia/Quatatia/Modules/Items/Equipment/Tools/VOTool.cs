/*
 * Per-item tool state: owning product, remaining durability and whether the broken effect has
 * played.
 */
using GalsaNia.Quatatia.Modules.Items.Products;


namespace GalsaNia.Quatatia.Modules.Items.Equipment.Tools
{
	public class VOTool : ITool, IRepearable, IUserProductExtension
	{
		public IUserProduct UserProduct { get;set; }
		public float Durability { get;set; }
        public bool PlayedBrokenEffect { get;set; }
	}
}
