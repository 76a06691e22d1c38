/*
 * Opens a production tooltip for its row's view model, passing itself as the trigger, and hides it
 * when the pointer leaves.
 */
using GalsaNia.Quatatia.Modules.Items.Production.Scripts;
using GalsaNia.Quatatia.Modules.ToolTips;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Production.ToolTip
{
    public class ProductionToolTipTrigger : BaseToolTipTrigger
    {
        public ProductConversionViewModel ProductConversion;

        public ProductionToolTipTrigger()
        {
            HideOnMouseExit = true;
        }

        protected override bool MayTrigger()
        {
            // Rows without a conversion, such as reset ones, raise no tooltip.
            return ProductConversion.ProductConversion != null;
        }

        protected override void CreateToolTip(Vector2 position)
        {
            ToolTipManager.Instance.ShowToolTip(new ProductionToolTipConfig(ProductConversion, this), position);
        }
    }
}
