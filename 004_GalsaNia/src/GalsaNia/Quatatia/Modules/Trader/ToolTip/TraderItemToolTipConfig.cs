/*
 * Config passed to the tooltip system, pairing the hovered trader row's view model with the
 * trigger that raised it. PrefabName always returns the same fixed prefab name.
 */
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.Trader.Scripts;

namespace GalsaNia.Quatatia.Modules.Trader.ToolTip {
    public class TraderItemToolTipConfig : IToolTipConfig {
        public TraderItemToolTipConfig(TraderItemViewModel item, BaseToolTipTrigger trigger) {
            Item = item;
            Trigger = trigger;
        }

        public string PrefabName {
            get { return "TradeItemToolTip"; }
        }

        public BaseToolTipTrigger Trigger { get; private set; }
        public TraderItemViewModel Item { get; set; }
    }
}
