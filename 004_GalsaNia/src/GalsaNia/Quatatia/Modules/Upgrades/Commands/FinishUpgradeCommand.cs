/*
 * Completes an upgrade. It marks the record finished, applies its bonuses to the target, and sends
 * the assigned builder back to the NPC spawn point named by his template's house position. It then
 * increments the "<upgradeId>_upgraded" statistic, publishes UpgradeFinishedMessage and plays a
 * smoke effect at the building's centre. The builder and his new cell are stored in fields during
 * ExecuteCommand, and AddTransferData reads them, so it must run afterwards.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Upgrades.Commands
{
    public class FinishUpgradeCommand : AbstractUpgradeCommand
    {
        private VillagerBuilderModule _builder;
        private Cell _newBuilderPosition;

        public FinishUpgradeCommand(UpgradeModule module, VOUpgrade upgrade)
            : base(module, upgrade)
        {
        }


        protected override void ExecuteCommand()
        {
            _upgrade.Finished = true;
            _module.UpgradeTarget.ApplyBoni(_upgrade);

            // Return the builder to his house
            var villagers =
                _instanceManager.Main.EntityManager.GetEntitiesOfType(
                    GameEntityTypeStone.VILLAGERS);

            foreach (var villager in villagers)
            {
                var builder = villager.GetModule<VillagerBuilderModule>();
                // The same id match as AbortUpgradeCommand; only the first builder found is
                // released and moved.
                if (builder != null && builder.AssignedUpgrade == _upgrade.UpgradeId)
                {
                    _builder = builder;
                    _builder.AssignedUpgrade = null;

                    var dataProvider = villager.GetModule<VillagerDataProvider>();
                    var terrain = ServiceLocator.Instance.GetService<ITerrain>();
                    VillagerDataProvider villagerDataProvider = villager.GetModule<VillagerDataProvider>();

                    // The spawn point is looked up by the name in the villager template's
                    // house_position, restricted to Npc spawn points.
                    var navNode = ServiceLocator.Instance.GetService<ITerrain>()
                        .GetSpawnPointByName(villagerDataProvider.Template.house_position, SpawnPointType.Npc);

                    // The world-space centre of the spawn node becomes the cell sent as
                    // cell_x/y/z.
                    _newBuilderPosition = navNode.Center.FromWorldCell();

                    // The builder is placed at the house cell, with a rotation of 180 degrees
                    // about the vertical axis.
                    _builder.UpgradeFinished(_newBuilderPosition, new Vector3(0,180,0));
                    break;
                }
            }
            // Statistic key per upgrade id, for example an upgrade "roof2" increments
            // "roof2_upgraded".
            ServiceLocator.Instance.GetService<IStatistics>().IncrementStat(_upgrade.UpgradeId + "_upgraded");
      
            _messageBus.Publish(new UpgradeFinishedMessage(this, _upgrade));

            FireWork();
        }

        
        private void FireWork()
        {
            Vector3 scale = new Vector3(1f, 1f, 1f);

            float x;
            float y;
            // Barycenter of the cells the owner occupies, giving map x and y.
            _module.Owner.Spatial.OccupiedCells.CalcBarycenter(out x, out y);
        
            // Map y becomes negative world z, and height is half the spatial Z; barycenter (4, 6)
            // with Z 4 gives (4, 2, -6).
            Vector3 objectCenter = new Vector3(x, _module.Owner.Spatial.Z/2, -y);
            MonoBehaviour.print("objectCenter..." + objectCenter);
            
            var particleEffect = new ParticleVisualEffect(
                objectCenter,
                new Vector3(1.5f, 1.5f, 1.5f),
                "RepairSmoke"
                );
            _messageBus.Publish(new EffectMessage(this, particleEffect));
        }
        protected override void AddTransferData(System.Collections.Generic.Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            data.Add("builder_id", _builder.Id);
            data.Add("cell_x", _newBuilderPosition.X);
            data.Add("cell_y", _newBuilderPosition.Y);
            data.Add("cell_z", _newBuilderPosition.Z);
        }

        public override string CommandName { get { return "finishUpgrade"; } }
    }
}
