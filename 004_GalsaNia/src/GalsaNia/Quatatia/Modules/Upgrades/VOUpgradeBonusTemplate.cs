/*
 * One bonus granted by an upgrade template: an `UpgradeType` paired with a float amount.
 */
using GalsaNia.Quatatia.Modules.Upgrades;
using System;

namespace GalsaNia.Quatatia.Modules.Upgrades
{
	[Serializable]
	public class VOUpgradeBonusTemplate
	{
		public VOUpgradeBonusTemplate ()
		{
		}
		
		public UpgradeType Type{ get; set;}
		
		public float Amount{ get; set;}
	}
}
