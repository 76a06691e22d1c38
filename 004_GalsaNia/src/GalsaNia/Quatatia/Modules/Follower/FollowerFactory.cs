/*
 * Builds follower entities from templates and their data. ModifyData lets each template ability
 * extend the data and then stamps the follower id. AddModules attaches pin, animation, data
 * provider, spawn and agent modules, plus one extra module for each TreasureHunt or Inventory
 * ability. ModifyEntity spawns the entity through its SpawnModule. The agent module is created
 * first, because the data provider needs its VillagerBehaviour and the ability modules need the
 * module itself, but it is added to the entity after the other fixed modules.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Follower;
using GalsaNia.Quatatia.Modules.Follower.Abilities;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Quatatia.WebServices.Batches;

namespace GalsaNia.Quatatia.Modules.Follower
{
    public class FollowerFactory : GenericFactory<VOFollowerTemplate, VOFollower>
    {
        public FollowerFactory(IInstanceManager instanceManager, IMessageBus messageBus,
            IBatchManager executionBatchManager, ISoundManager soundManager, IDialogueManager dialogueManager)
            : base(messageBus, "follower", executionBatchManager, soundManager, dialogueManager, instanceManager)
        {

            _instanceManager = instanceManager;
            // The terrain is fetched once from the service locator and shared with the spawn
            // module, the villager behaviour and the ability modules.
            _terrain = ServiceLocator.Instance.GetService<ITerrain>();
        }

        private GameEntity _PlayerEntity
        {
            get => PlayerModule.Instance.Owner;
        }
        
        private ITerrain _terrain;


        public override GameEntity CreateEntity(VOFollowerTemplate template, VOFollower data, bool isNew = false)
        {
            var followerEntity = base.CreateEntity(template, data, isNew);

            // The template id, cast to string, also serves as the sprite name.
            followerEntity.Renderer.SpriteName = (string)template.Id;
            followerEntity.Renderer.Layer = "Agent";
            return followerEntity;
        }

        protected override Core.Game.Entities.Modules.ISpatialModule CreateSpatial(GameEntity ent)
        {
            return new Core.Game.Entities.Modules.SimpleSpatialModule(ent);
        }

        protected override void ModifyData(VOFollowerTemplate template, VOFollower data)
        {
            base.ModifyData(template, data);

            // Like the loop in AddModules, this skips a template with null Abilities.
            if (template.Abilities != null)
            {
                foreach (var ability in template.Abilities)
                {
                    // Each ability may fill in data here, and InventoryAbility adds empty slots
                    // only when the data has no inventory yet.
                    ability.ExtendData(data);
                }
            }

            // FollowerId always comes from the template, and VOFollower.TemplateId returns this
            // same value.
            data.FollowerId = (string) template.Id;
        }

        protected override void AddModules(GameEntity entity, VOFollowerTemplate template, VOFollower data, GameObjectDefinition gameObjectDefinition)
        {
            base.AddModules(entity, template, data, gameObjectDefinition);

            // This is created before the other modules so the data provider can take its
            // VillagerBehaviour and the ability modules can take the module itself.
            var agentModule = CreateAgentModule(entity, template);

            var pinModule = new PinModule(_messageBus, _instanceManager, PinPosition.Transform);
            entity.AddModule(pinModule);

            var animationModule = new AnimationModule();

            entity.AddModule(animationModule);
            
            FollowerDataProvider followerDataProvider = new FollowerDataProvider(entity, template, data,
                GameEntityTypeStone.FOLLOWER, _executionBatchManager, agentModule.GetBehaviour<VillagerBehaviour>(),
                _instanceManager,pinModule,_soundManager);
            
            entity.AddModule(followerDataProvider);
            
            var followerSpawnModule = new FollowerSpawnModule(SpawnPointType.PlayerHouse, _messageBus, _terrain);
            entity.AddModule(followerSpawnModule);

            
            entity.AddModule(agentModule);

            if (template.Abilities != null)
            {
                foreach (var ability in template.Abilities)
                {
                    // Abilities of other types add no module, and a template that lists the same
                    // ability twice gets two modules of that kind.
                    if (ability is TreasureHuntAbility)
                    {
                        entity.AddModule(new TreasureHuntModule(followerDataProvider, agentModule, _terrain));
                    }
                    else if (ability is InventoryAbility)
                    {
                        // The inventory module's constructor adds a FollowingBehaviour to this
                        // agent module and registers the follower data with the inventory manager.
                        entity.AddModule(new FollowerInventoryModule(followerDataProvider, _messageBus,
                            agentModule, _terrain));
                    }
                }
            }
        }

        /// <summary>
        /// Subclasses may change the behaviour list, but one VillagerBehaviour must stay in it,
        /// because AddModules and FollowerSpawnModule both look one up. The behaviour is given the
        /// entity's current spatial cell, so Spatial must already be set.
        /// </summary>
        protected virtual AgentModule CreateAgentModule(GameEntity entity, VOFollowerTemplate template)
        {
	        var agentModule = new AgentModule(new List<IAgentBehaviour>
	        {
	            new VillagerBehaviour(_terrain, entity.Spatial.Cell, true)
            });
	        
	        return agentModule;
        }

        protected override void ModifyEntity(GameEntity entity, VOFollower data)
        {
            base.ModifyEntity(entity, data);
            // This needs the FollowerSpawnModule added in AddModules, whose InternalSpawn in turn
            // needs the agent module with its VillagerBehaviour.
            entity.GetModule<SpawnModule>().Spawn();
        }
    }
}
