/*
 * List entry in the inventory-full popup showing one incoming product: its image, count and shop
 * price. It can also be dragged, with the ProductToAdd as the drag source.
 */
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Inventory.Notifications
{
    public class ProductToAddViewModel : MonoBehaviour, IDragObjectDataProvider
    {
        public ProductImage ProductImage;
        public Text CountLabel;
        public PriceDisplayConfig Price;
        public GameObject TextBase;

        private ProductToAdd _product;

        public ProductToAdd Product
        {
            get => _product;
            // Every assignment redraws the entry, including null from the list provider's reset.
            set
            {
                _product = value;
                Refresh();
            }
        }

        private void Refresh()
        {
            // A null product hides the image, texts and price instead of showing stale values.
            if (Product == null)
            {
                ProductImage.gameObject.SetActiveWithCheck(false);
                TextBase.SetActiveWithCheck(false);
                Price.gameObject.SetActiveWithCheck(false);
            }
            else
            {
                ProductImage.gameObject.SetActiveWithCheck(true);
                TextBase.SetActiveWithCheck(true);
                Price.gameObject.SetActiveWithCheck(true);
                // Only products carrying shop data show a price; others get a null price.
                if ((Product.Product as IExtensionDataProvider).GetExtensionData<IShopItem>() != null)
                {
                    Price.Price = (Product.Product as IExtensionDataProvider).GetExtensionData<IShopItem>()
                        .Price;
                }
                else
                {
                    Price.Price = null;
                }

                ProductImage.Product = Product.Product;
                // Example: a count of 5 shows as "5x".
                CountLabel.text = Product.Count + "x";
            }
        }

        public Sprite Sprite => Product.Product.GetProductImageSprite();
        /// <summary>
        /// Drop targets receive the ProductToAdd itself, not the view.
        /// </summary>
        public object DragSource => Product;
        public Transform DragObjectPosition => this.transform;
        /// <summary>
        /// A new control is built on each access, with scrolling at the list border turned off.
        /// </summary>
        public DragDropControle DragControle => new DragDropControle(this)
        {
            ShouldScrollAtBorder = false
        };
    }
}
