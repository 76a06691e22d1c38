/*
 * Toggleable product entry showing a product's image, count and shop price. Each toggle reports to
 * ancestor components so they can re-read IsSelected.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Inventory.Scripts
{
    public class ChooseProductSelection : MonoBehaviour
    {
        public ProductImage ProductImage;
        public Text CountLabel;
        public Toggle Toggle;
        public PriceDisplayConfig Price;

        /// <summary>
        /// Selection state comes straight from the toggle, so no separate flag can drift.
        /// </summary>
        public bool IsSelected => Toggle.isOn;

        ProductCount _product;

        public ProductCount Product
        {
            get { return _product; }
            set
            {
                _product = value;
                Refresh();
            }
        }

        private void Refresh()
        {
            // A null product hides the whole entry rather than only its parts.
            if (Product == null)
            {
                gameObject.SetActiveWithCheck(false);
            }
            else
            {
                gameObject.SetActiveWithCheck(true);
                // Assumes every product shown here has shop data with a price.
                Price.Price = (Product.Product as IExtensionDataProvider).GetExtensionData<IShopItem>().Price;
                ProductImage.Product = Product.Product;
                CountLabel.text = Product.Count + "x";
            }
        }

        public void OnToggle()
        {
            // Calls a ProductSelectionChanged method on this object and its ancestors.
            SendMessageUpwards("ProductSelectionChanged");
        }
    }
}
