/*
 * Shows the decoration widget's tooltip, filling the localized content with the widget's maximum
 * and current dwarf counts as strings.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Decoration.Messages;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Services;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Decoration {
    public class DecorationWidgetToolTipTrigger : BaseToolTipTrigger {
        public DecorationWidget DecorationWidget;
        
        protected override void CreateToolTip(Vector2 position) {
            // Both counts are read when the tooltip is created; they are not cached.
            ToolTipManager.Instance.ShowToolTip(new ToolTipConfig(Loca.Get("tooltip_decoration_widget_title"), Loca.Get("tooltip_decoration_widget_content", "max_inhabitants", DecorationWidget.MaxDwarfInhabitants.ToString(), "current_inhabitants", DecorationWidget.CurrentDwarfInhabitants.ToString()), this), position);
        }
    }
}
