/*
 * Completes an upgrade on a building instance: the request carries the building's instance id and
 * the upgrade id. ExecuteCommand looks the upgrade up in the building's template and installs it
 * locally as already finished.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Upgrades;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Maintenance.Debug
{
    public class UnlockUpgradeVariation : AbstractDebugCommandVariation
    {
        private BuildingDataProvider _building;
        private string _upgradeId;

        public UnlockUpgradeVariation( BuildingDataProvider building, string upgradeId )
        {
            _building = building;
            _upgradeId = upgradeId;
            _data.Add("building_instance_id", building.Id);
            _data.Add("upgrade_id", _upgradeId);
        }

        public override string SubCommand
        {
            get { return "unlockUpgrade"; }
        }

        public override void ExecuteCommand()
        {
            // Only the first template with a matching id is used; if none matches, nothing changes
            // locally.
            foreach (var upgradeTempl in _building.Template.upgrades)
            {
                if (upgradeTempl.Id == _upgradeId)
                {
                    var upgrade = new VOUpgrade();
                    upgrade.Template = upgradeTempl;
                    // ApplyBoni runs after Template is set. The finished upgrade, completed at
                    // epoch 0, joins the owner's UpgradeModule before UpgradeFinishedMessage is
                    // published, so listeners find it already listed.
                    _building.ApplyBoni(upgrade);
                    upgrade.Finished = true;
                    upgrade.UpgradeId = upgradeTempl.Id;
                    upgrade.CompletionTime = new EpochTime(0);

                    _building.Owner.GetModule<UpgradeModule>().CurrentUpgrades.Add(upgrade);
                    ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>().Publish(new UpgradeFinishedMessage(this, upgrade));
                    break;
                }
            }
        }
    }
}
