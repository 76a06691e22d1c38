/*
 * Hover trigger for an upgrade slot. It shows a tooltip only when the slot's view model holds an
 * upgrade, and hides the tooltip when the mouse leaves.
 */
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.Upgrades.Scripts;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Upgrades.ToolTip
{
	public class UpgradeToolTipTrigger : BaseToolTipTrigger
	{
		public UpgradeViewModel Upgrade;
		
		public UpgradeToolTipTrigger ()
		{
			HideOnMouseExit = true;
		}
		
		protected override bool MayTrigger()
		{
			// Needs the `Upgrade` field assigned. A slot reset to a null upgrade does not trigger.
			return Upgrade.Upgrade!=null;
		}
		
		protected override void CreateToolTip(Vector2 position)
		{
			// Passes itself as the trigger together with the view model.
			ToolTipManager.Instance.ShowToolTip (new UpgradeToolTipConfig (Upgrade, this), position);
		}

	}
}
