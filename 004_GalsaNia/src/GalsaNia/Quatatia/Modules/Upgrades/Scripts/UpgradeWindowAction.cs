/*
 * Carries the villager builder for which the upgrade window is opened. `UpgradeWindow` reads
 * `SelectedBuilder` to check that the builder has no assigned upgrade and to pass it into the
 * start popup.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Upgrades.Scripts
{
	public class UpgradeWindowAction : BaseWindowAction
	{
		public UpgradeWindowAction(VillagerBuilderModule selectedBuilder)
		{
			SelectedBuilder = selectedBuilder;
		}

		public VillagerBuilderModule SelectedBuilder
		{
			get; private set;
		}
	}
}
