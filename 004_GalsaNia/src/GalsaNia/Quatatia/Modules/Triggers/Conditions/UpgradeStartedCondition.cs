/*
 * Marks a trigger condition as met while a building upgrade with the configured `UpgradeId` is
 * running. `CalcProgress` returns 1 only if some building holds that upgrade with `Finished`
 * false, so an upgrade that has already finished counts as 0. After `Init` subscribes to the
 * message bus, each matching `UpgradeStartedMessage` raises `Progress`. The progress text is the
 * task text.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Upgrades;
using GalsaNia.Quatatia.Modules.Upgrades.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class UpgradeStartedCondition : VOCondition
    {
        [JsonProperty("upgrade_id")]
        [TypeConverter(typeof(ExcelFieldConverter))]
        [ExcelField("upgrade", "id")]
        public string UpgradeId { get; set; }
        protected override int CalcProgress()
        {
            IInstanceManager instance = ServiceLocator.Instance.GetService<IInstanceManager>();
			foreach(VOBuilding building in instance.Main.ParkManager.ParkData.Buildings)
			{
				// Buildings with a null upgrade list are skipped. The `!e.Finished` test limits
				// the match to upgrades still in progress.
				if(building.Upgrades!=null && building.Upgrades.Any(e=>e.UpgradeId==UpgradeId && !e.Finished))
                {
					return 1;
                }
			}
			return 0;
        }

		protected override void Init ()
		{
			Subscribe(_bus.Subscribe<UpgradeStartedMessage>(OnUpgradeStarted));
		}
		
		private void OnUpgradeStarted(UpgradeStartedMessage msg)
		{
			if (msg.Upgrade.UpgradeId == UpgradeId)
			{
				// Each matching start message adds one, independent of the scan in `CalcProgress`.
				Progress++;
			}
		}

        public override string GetProgressText()
        {
            return GetTaskText();
        }

        public override string GetTaskText()
        {
            return Loca.Get("task_upgrade_started_text");
        }
    }
}
