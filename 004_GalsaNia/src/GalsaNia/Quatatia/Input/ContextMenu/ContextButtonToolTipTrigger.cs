/*
 * Tooltip trigger for a context menu button: it never blocks triggering and shows the button
 * config's tooltip text at the given position.
 */
using UnityEngine;

using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.ToolTips;

namespace GalsaNia.Quatatia.Input.ContextMenu
{
    public class ContextButtonToolTipTrigger : BaseToolTipTrigger
    {
        public ContextMenuButton Button;

        protected override bool MayTrigger()
        {
            return true;
        }

        protected override void CreateToolTip(Vector2 position)
        {
            // A null or empty tooltip shows nothing.
            if (!string.IsNullOrEmpty(Button.Config.ToolTip))
            {
                // Passes an empty first string and this trigger along with the text.
                ToolTipManager.Instance.ShowToolTip(new ToolTipConfig(string.Empty, Button.Config.ToolTip, this), position);
            }
        }
    }
}
