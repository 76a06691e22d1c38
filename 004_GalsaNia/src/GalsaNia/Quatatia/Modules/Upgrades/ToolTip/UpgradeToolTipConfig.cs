/*
 * Holds the view model and trigger for one upgrade tooltip and names the "UpgradeToolTip" prefab
 * to load. `UpgradeToolTipTrigger` creates it, and `UpgradeToolTip` reads `Upgrade`.
 */
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.Upgrades.Scripts;

namespace GalsaNia.Quatatia.Modules.Upgrades.ToolTip
{
	public class UpgradeToolTipConfig : IToolTipConfig
	{
		public UpgradeToolTipConfig(UpgradeViewModel upgrade, BaseToolTipTrigger trigger)
		{
			Upgrade = upgrade;
			Trigger = trigger;
		}

		public string PrefabName
		{
			get { return "UpgradeToolTip"; }
		}

		public UpgradeViewModel Upgrade { get; private set; }

		public BaseToolTipTrigger Trigger { get; private set; }
	}
}
