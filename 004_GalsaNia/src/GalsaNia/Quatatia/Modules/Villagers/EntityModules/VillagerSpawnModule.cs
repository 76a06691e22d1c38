/*
 * Villager spawn module that hands the spawn point type, message bus and terrain to SpawnModule,
 * and spawns exactly as the base InternalSpawn does.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;

namespace GalsaNia.Quatatia.Modules.Villagers.EntityModules {
    public class VillagerSpawnModule : SpawnModule {

        public VillagerSpawnModule(SpawnPointType spawnPoint, IMessageBus messageBus, ITerrain terrain) : base(spawnPoint, messageBus, terrain) {
        }

        protected override void InternalSpawn(NavigationNode spawnNode)
        {
            base.InternalSpawn(spawnNode);
        }
    }
}
