/*
 * A spawn module for followers. After the base spawn, it moves the centre of the follower's
 * VillagerBehaviour to the cell of the spawn node.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;

namespace GalsaNia.Quatatia.Modules.Follower
{
    public class FollowerSpawnModule : SpawnModule
    {
        public FollowerSpawnModule(SpawnPointType spawnPoint, IMessageBus messageBus, ITerrain terrain) : base(spawnPoint, messageBus, terrain)
        {
        }

        protected override void InternalSpawn(NavigationNode spawnNode)
        {
            base.InternalSpawn(spawnNode);
            
            // The owner needs an AgentModule that holds a VillagerBehaviour, which the follower
            // factory supplies.
            Owner.GetModule<Agents.AgentModule>().GetBehaviour<Agents.Behaviours.VillagerBehaviour>().ChangeCenter(spawnNode.Center.FromWorldCell());
        }
    }
}
