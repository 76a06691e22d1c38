/*
 * Shared base for upgrade commands. It holds the upgrade module and upgrade record, and writes the
 * target instance id, the template id and the fixed target type "building" into transfer data.
 * Subclasses call this first and then add builder and cell fields.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Commands;

namespace GalsaNia.Quatatia.Modules.Upgrades.Commands
{

    /// <summary>
    /// Base class for upgrade Commands
    /// </summary>
    public abstract class AbstractUpgradeCommand : AbstractCommand
    {
        protected VOUpgrade _upgrade;
        protected UpgradeModule _module;

        public AbstractUpgradeCommand(UpgradeModule module, VOUpgrade upgrade)
        {
            _module = module;
            _upgrade = upgrade;
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("instance_id", _module.UpgradeTarget.Id);
            // For upgrades created by StartUpgradeRequest, Template.Id equals UpgradeId, so both
            // keys carry the same value.
            data.Add("upgrade_id", _upgrade.Template.Id);
            data.Add("upgrade_target_type", "building");
        }
    }
}
