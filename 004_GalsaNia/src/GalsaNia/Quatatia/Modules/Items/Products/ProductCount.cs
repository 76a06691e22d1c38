/*
 * Plain product-and-count pairs; ProductUserCount adds a separate UserCount next to Count.
 */
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    public class ProductCount
    {
        public IProductTemplate Product;
        public int Count;
	    public string UnlockableProductText;
    }

	public class ProductUserCount : ProductCount
	{
		public int UserCount;
	}
}
