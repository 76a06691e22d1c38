/*
 * Carries what a production tooltip needs: the row's view model, the trigger that raised it, and
 * the prefab name the tooltip system reads.
 */
using GalsaNia.Quatatia.Modules.Items.Production.Scripts;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.ToolTips.Scripts;

namespace GalsaNia.Quatatia.Modules.Items.Production.ToolTip
{
    public class ProductionToolTipConfig : IToolTipConfig
    {
        public ProductionToolTipConfig(ProductConversionViewModel productConversion, BaseToolTipTrigger trigger)
        {
            ProductConversion = productConversion;
            Trigger = trigger;
        }

        /// <summary>
        /// A fixed name, so every production tooltip uses the same prefab.
        /// </summary>
        public string PrefabName
        {
            get { return "ProductionToolTip"; }
        }

        public ProductConversionViewModel ProductConversion { get; private set; }

        public BaseToolTipTrigger Trigger { get; private set; }
    }
}
