/*
 * Shows one required source product with the needed and owned counts, worked out again on every
 * assignment of ConversionEntry.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Items.Production.Scripts;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Items.Production.ToolTip
{
    public class RequiredProductViewModel : MonoBehaviour
    {
        public ProductImage ProductImage;
        public Text Text;

        private IProductConversionEntry _entry;

        public IProductConversionEntry ConversionEntry
        {
            get { return _entry; }
            set
            {
                _entry = value; 
                Refresh();
            }
        }

        private void Refresh()
        {
            ProductImage.Product = ConversionEntry.Product;
            var productManager = ServiceLocator.Instance.GetService<IProductManager>();
            // The count is read from the product manager on each refresh, so it reflects the stock
            // when the tooltip is filled.
            var count = productManager.GetProductCount(ConversionEntry.Product.Id);
            Text.text = Loca.Get("required_product_count", "required", ConversionEntry.Quantity.ToString(), "current", count.ToString());
            // Red marks a shortfall: needing 3 with 2 owned shows red, while owning 3 or more
            // shows white.
            Text.color = count >= ConversionEntry.Quantity
                ? Color.white
                : Color.red;
        }
    }
}
