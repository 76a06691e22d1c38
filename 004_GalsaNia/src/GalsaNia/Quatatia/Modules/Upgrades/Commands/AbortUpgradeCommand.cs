/*
 * Cancels a running upgrade by removing it from the module's CurrentUpgrades and releasing the
 * villager builder assigned to it. The builder found during ExecuteCommand is kept in a field, so
 * AddTransferData can only send builder_id after ExecuteCommand has run.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Upgrades.Commands
{
    class AbortUpgradeCommand : AbstractUpgradeCommand
    {
        private VillagerBuilderModule _builder;

        public AbortUpgradeCommand(UpgradeModule module, VOUpgrade upgrade)
            : base(module, upgrade)
        {
        }


        protected override void ExecuteCommand()
        {
            _module.CurrentUpgrades.Remove(_upgrade);

            // Free the builder
            var villagers =
                _instanceManager.Main.EntityManager.GetEntitiesOfType(
                    GameEntityTypeStone.VILLAGERS);

            foreach (var villager in villagers)
            {
                var builder = villager.GetModule<VillagerBuilderModule>();
                // Builders are matched by the upgrade id stored when the upgrade started; the loop
                // stops at the first match.
                if (builder != null && builder.AssignedUpgrade == _upgrade.UpgradeId)
                {
                    _builder = builder;
                    _builder.AssignedUpgrade = null;
                    break;
                }
            }
        }
        protected override void AddTransferData(System.Collections.Generic.Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            data.Add("builder_id", _builder.Id);
        }

        public override string CommandName { get { return "abortUpgrade"; } }
    }
}
