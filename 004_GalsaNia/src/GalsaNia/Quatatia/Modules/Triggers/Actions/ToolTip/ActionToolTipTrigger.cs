/*
 * Tooltip trigger attached to an ActionViewModel. It fires only while the view holds an action,
 * shows that action's tooltip configuration at the given position, and hides when the mouse
 * leaves.
 */
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.ToolTips;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions.ToolTip
{
    public class ActionToolTipTrigger : BaseToolTipTrigger
    {
        public ActionViewModel Action;

        public ActionToolTipTrigger()
        {
            HideOnMouseExit = true;
        }

        protected override bool MayTrigger()
        {
            return Action.Action != null;
        }

        protected override void CreateToolTip(Vector2 position)
        {
            ToolTipManager.Instance.ShowToolTip(Action.Action.GetToolTipConfig(this), position);
        }
    }
}
