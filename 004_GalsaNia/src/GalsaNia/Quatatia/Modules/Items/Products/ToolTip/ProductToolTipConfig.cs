/*
 * Carries the product template and the trigger that opened the tooltip. PrefabName always returns
 * the constant "ProductToolTip", and both properties are set only by the constructor.
 */
using GalsaNia.Quatatia.Modules.ToolTips;

namespace GalsaNia.Quatatia.Modules.Items.Products.ToolTip
{
    public class ProductToolTipConfig : IToolTipConfig
    {
        public ProductToolTipConfig(IProductTemplate product, BaseToolTipTrigger trigger)
        {
            Product = product;
            Trigger = trigger;
        }

        #region Implementation of IToolTipConfig

        public string PrefabName
        {
            get { return "ProductToolTip"; }
        }

        public IProductTemplate Product { get; private set; }

        public BaseToolTipTrigger Trigger { get; private set; }

        #endregion
    }
}
