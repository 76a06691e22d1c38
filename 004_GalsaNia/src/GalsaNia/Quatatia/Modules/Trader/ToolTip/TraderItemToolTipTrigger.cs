/*
 * Tooltip trigger placed on a trader row. It fires only when the row holds an item, and then asks
 * the shared ToolTipManager to show a TraderItemToolTipConfig for that row at the given position.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.Trader.Scripts;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Trader.ToolTip {
    public class TraderItemToolTipTrigger : BaseToolTipTrigger {
        public TraderItemViewModel Item;

        public TraderItemToolTipTrigger() {
        }

        protected override bool MayTrigger() {
            // Rows whose item has been cleared raise no tooltip. The Item field must be assigned,
            // or this line throws.
            return Item.Item != null;
        }

        protected override void CreateToolTip(Vector2 position) {
            ToolTipManager.Instance.ShowToolTip(new TraderItemToolTipConfig(Item, this), (Vector3)position);
        }
    }
}
