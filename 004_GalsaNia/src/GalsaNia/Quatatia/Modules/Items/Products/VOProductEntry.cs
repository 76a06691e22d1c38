/*
 * Pairs a product id with an amount and lazily resolves the matching template through the service
 * locator's IProductManager.
 */
using Newtonsoft.Json;
using GalsaNia.Core.Service;
using System;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    [Serializable]
    public class VOProductEntry
    {
        [JsonProperty("product_id")]
        public string ProductId { get; set; }
		public int Amount { get; set; }

		IProductTemplate _productTemplate;
		public IProductTemplate ProductTemplate
		{
			get
			{
				// A null template is not cached, so the lookup repeats on each read.
				if (_productTemplate == null)
				{
					_productTemplate = ServiceLocator.Instance.GetService<IProductManager>().GetTemplate(ProductId);
				}
				return _productTemplate;
			}
		}
    }
}
