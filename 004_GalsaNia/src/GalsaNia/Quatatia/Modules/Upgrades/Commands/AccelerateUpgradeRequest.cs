/*
 * Payment request that finishes the module's current upgrade immediately by setting its completion
 * time to now after the base payment step. UpgradeContextMenu then sees zero remaining seconds and
 * closes. Transfer data mirrors the upgrade commands, using UpgradeId.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;

namespace GalsaNia.Quatatia.Modules.Upgrades.Commands
{
    public class AccelerateUpgradeRequest : BasePaymentRequest<AccelerateUpgradeRequest>
    {
        public const string BUY_OPTION = "finish_upgrade_base";
        UpgradeModule _upgradeModule;
        VOUpgrade _upgrade;

        public AccelerateUpgradeRequest(IPrice price, UpgradeModule upgradeModule) : base(price)
        {
            _upgradeModule = upgradeModule;
            // The current upgrade is captured at construction, so this request stays bound to that
            // upgrade even if the module's current one changes before execution.
            _upgrade = _upgradeModule.GetCurrentUpgrade();
        }

        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();

            _upgrade.CompletionTime = EpochTime.NOW();
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            data.Add("instance_id", _upgradeModule.UpgradeTarget.Id);
            data.Add("upgrade_id", _upgrade.UpgradeId);
            data.Add("upgrade_target_type", "building");
        }

        public override string CommandName { get { return "buyAccelerateUpgrade"; } }
    }
}
