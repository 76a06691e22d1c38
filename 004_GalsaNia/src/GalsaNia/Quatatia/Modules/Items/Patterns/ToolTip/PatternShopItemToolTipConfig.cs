/*
 * Carries the view model and the trigger that opened a pattern shop tooltip;
 * PatternShopItemToolTip.SetData reads Item from it, and PrefabName is a fixed name for this
 * tooltip type.
 */
using GalsaNia.Quatatia.Modules.Items.Patterns.Scripts;
using GalsaNia.Quatatia.Modules.ToolTips;

namespace GalsaNia.Quatatia.Modules.Items.Patterns.ToolTip
{
	public class PatternShopItemToolTipConfig : IToolTipConfig
	{
		public PatternShopItemToolTipConfig(PatternShopItemViewModel item, BaseToolTipTrigger trigger)
		{
			Item = item;
			Trigger = trigger;
		}

		public string PrefabName
		{
			get { return "PatternShopItemToolTip"; }
		}

		public BaseToolTipTrigger Trigger { get; private set; }

		public PatternShopItemViewModel Item { get; set; }
	}
}
