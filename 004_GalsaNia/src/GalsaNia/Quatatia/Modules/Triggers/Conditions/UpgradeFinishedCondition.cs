/*
 * Marks a trigger condition as met once a building upgrade with the configured `UpgradeId` has
 * finished. `CalcProgress` scans the park's saved buildings and returns 1 if any of them holds a
 * finished upgrade with that id, otherwise 0. After `Init` subscribes to the message bus, each
 * matching `UpgradeFinishedMessage` raises `Progress` further. The progress text is the task text.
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
	public class UpgradeFinishedCondition : VOCondition
    {
        [TypeConverter(typeof(ExcelFieldConverter))]
        [ExcelField("upgrade", "id")]
        [JsonProperty("upgrade_id")]
        public string UpgradeId { get; set; }
        protected override int CalcProgress()
        {
            IInstanceManager instance = ServiceLocator.Instance.GetService<IInstanceManager>();
			foreach(VOBuilding building in instance.Main.ParkManager.ParkData.Buildings)
			{
				// Buildings with a null upgrade list are skipped instead of being queried.
				if(building.Upgrades!=null && building.Upgrades.Any (e=>e.UpgradeId==UpgradeId && e.Finished))
                {
					return 1;
                }
			}
			return 0;
        }

		protected override void Init ()
		{
			Subscribe(_bus.Subscribe<UpgradeFinishedMessage>(OnUpgradeFinished));
		}
		
		private void OnUpgradeFinished(UpgradeFinishedMessage msg)
		{
			if (msg.Upgrade.UpgradeId == UpgradeId)
			{
				// Each matching message adds one, so two finish messages for the same id raise
				// `Progress` by two.
				Progress++;
			}
		}

        public override string GetProgressText()
        {
            return GetTaskText();
        }

        public override string GetTaskText()
        {
            return Loca.Get("task_finish_upgrade_text");
        }
    }
}
