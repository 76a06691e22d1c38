/*
 * Opens a tooltip for a product, taking it from the Product property first and from the attached
 * ProductImage otherwise. The template is wrapped in a fresh VOInventorySlot holding a
 * VOUserProduct, so an inventory-slot tooltip config is shown rather than a ProductToolTipConfig.
 * With neither source set, nothing is shown.
 */
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.ToolTip;
using GalsaNia.Quatatia.Modules.ToolTips;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Products.ToolTip
{
    public class ProductToolTipTrigger : BaseToolTipTrigger
    {
        public ProductImage ProductImage;

        public ProductToolTipTrigger()
        {
            // This trigger type starts with HideOnMouseExit false, set in the constructor rather
            // than left to the base default.
            HideOnMouseExit = false;
        }
        #region Properties

        public IProductTemplate Product { get; set; }

        #endregion

        #region Overrides of BaseToolTipTrigger

        protected override void CreateToolTip(Vector2 position)
        {
            if (Product != null)
            {
                ToolTipManager.Instance.ShowToolTip(new InventorySlotToolTipConfig(
                    new VOInventorySlot()
                    {
                        Item = new VOUserProduct()
                        {
                            ProductId = Product.Id,
                            ProductTemplate = Product
                        }

                    }, this), position);
            }
            else if (ProductImage != null && ProductImage.Product != null)
            {
                ToolTipManager.Instance.ShowToolTip(new InventorySlotToolTipConfig(
                    new VOInventorySlot()
                    {
                        Item = new VOUserProduct()
                        {
                            ProductId = ProductImage.Product.Id,
                            ProductTemplate = ProductImage.Product
                        }

                    }, this), position);
            }
        }

        #endregion
    }
}
