/*
 * Opens the pattern shop tooltip only when the assigned view model wraps an item, passing
 * ToolTipManager a new config that holds the view model and this trigger at the given position.
 */
using GalsaNia.Quatatia.Modules.Items.Patterns.Scripts;
using GalsaNia.Quatatia.Modules.ToolTips;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Patterns.ToolTip
{
	public class PatternShopItemToolTipTrigger : BaseToolTipTrigger
	{
		public PatternShopItemViewModel Item;

		protected override bool MayTrigger()
		{
			return Item.Item != null;
		}

		protected override void CreateToolTip(Vector2 position)
		{
			ToolTipManager.Instance.ShowToolTip(new PatternShopItemToolTipConfig(Item, this), position);
		}
	}
}
