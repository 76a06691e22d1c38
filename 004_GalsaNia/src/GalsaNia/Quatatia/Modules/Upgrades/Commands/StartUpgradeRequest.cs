/*
 * Payment request that starts an upgrade from a template with a chosen builder, priced by the
 * template. The constructor already moves the builder's behaviour centre to the building's first
 * interaction point before any payment. Execution, after the base payment step, creates the
 * upgrade record, adds it to the module, assigns the builder by template id, notifies the builder
 * and publishes UpgradeStartedMessage. Transfer data carries the builder id and target cell.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Upgrades.Messages;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Payment.Requests;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Upgrades.Commands
{
    public class StartUpgradeRequest : BasePaymentRequest<StartUpgradeRequest>
    {

        UpgradeModule _upgradeModule;

        VOUpgradeTemplate _upgradeTemplate;
        VillagerBuilderModule _builder;
        Cell _newBuilderPosition;

        public StartUpgradeRequest(UpgradeModule upgradable, VOUpgradeTemplate template, VillagerBuilderModule builder)
            : base(template.Price)
        {
            // Fix builder location by moving his "center" to the InteractionPoint of the building
            _upgradeModule = upgradable;
            _upgradeTemplate = template;
            _builder = builder;

            // Only the first interaction point is used; without one, _newBuilderPosition keeps its
            // default value, and that value is both passed to ChangeCenter and sent.
            var interactionModule = upgradable.Owner.GetModule<EntityInteractionModule>();
            if (interactionModule != null && interactionModule.InteractionPoints.Length > 0)
            {
                var ip = interactionModule.InteractionPoints.FirstOrDefault();
                if (ip != null)
                {
                    _newBuilderPosition = ip.Cell;
                }
            }


            // This runs on construction, not in ExecuteCommand, so it takes effect as soon as the
            // request is created.
            builder.Owner.GetModule<Agents.AgentModule>().GetBehaviour<VillagerBehaviour>()
                .ChangeCenter(_newBuilderPosition);
        }


        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();

            // CompletionTime is derived from UpgradeDuration; UpgradeContextMenu counts it down,
            // and AccelerateUpgradeRequest resets it to now.
            VOUpgrade upgrade = new VOUpgrade()
            {
                CompletionTime = EpochTime.FromDelta(_upgradeTemplate.UpgradeDuration),
                Template = _upgradeTemplate,
                UpgradeId = _upgradeTemplate.Id,
                Finished = false
            };

            _upgradeModule.CurrentUpgrades.Add(upgrade);
            // Finish and abort commands find this builder by comparing AssignedUpgrade with
            // UpgradeId, which is why both are set to the template id.
            _builder.AssignedUpgrade = _upgradeTemplate.Id;

            _builder.UpgradeStarted();

            _messageBus.Publish(new UpgradeStartedMessage(this, _upgradeModule.Owner, upgrade));
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            data.Add("instance_id", _upgradeModule.UpgradeTarget.Id);
            data.Add("upgrade_id", _upgradeTemplate.Id);
            data.Add("upgrade_target_type", "building");
            data.Add("builder_id", _builder.Id);
            data.Add("cell_x", _newBuilderPosition.X);
            data.Add("cell_y", _newBuilderPosition.Y);
            data.Add("cell_z", _newBuilderPosition.Z);
        }

        public override string CommandName { get { return "startUpgrade"; } }
    }
}
