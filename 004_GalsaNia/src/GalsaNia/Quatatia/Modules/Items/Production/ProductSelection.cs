/*
 * A chosen conversion and quantity. HasAllResources, and so MayProduce, is true only when
 * ProductManager's stock covers each source's quantity times Quantity; for example, 2 per unit for
 * 3 units needs 6. A conversion with no sources gives true.
 */
using GalsaNia.Quatatia.Modules.Items.Products;

namespace GalsaNia.Quatatia.Modules.Items.Production
{
	public class ProductSelection : IProduction
	{
		#region IProduction implementation

		public IProductConversion ProductConversion { get; set; }

		public int Quantity { get; set; }

		public bool Unlocked { get; set; }

		public bool MayProduce
		{
			get { return HasAllResources; }
		}

		public bool HasAllResources
		{
			get
			{
				foreach (var source in ProductConversion.ProductSources)
				{
					var count = ProductManager.GetProductCount (source.Product.Id);
					if (count < (source.Quantity * Quantity))
					{
						return false;
					}
				}

				return true;
			}
		}

		#endregion

		public IProductManager ProductManager { get; set; }
	}
}
