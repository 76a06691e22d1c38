/*
 * Abstract base for building agent entities straight from an id and a data object, without
 * templates. CreateEntity gives each entity a mesh renderer on the Agent layer whose sprite name
 * is the id itself, plus a simple spatial module, the definition stored under that id and an agent
 * module. It then calls the AddModules and ModifyEntity hooks, in that order.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Terrain;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Park.Factories
{
    public abstract class CharacterFactory<TData> : IGameObjectDefinitionRepository
    {
        protected readonly IInstanceManager _instanceManager;
        protected readonly IMessageBus _messageBus;
        protected readonly ITerrain _terrain;
        private Dictionary<string, GameObjectDefinition> _gameObjectDefinitions;

        public CharacterFactory(IInstanceManager instanceManager, IMessageBus messageBus)
        {
            _instanceManager = instanceManager;
            _messageBus = messageBus;
            _terrain = ServiceLocator.Instance.GetService<ITerrain>();
            _gameObjectDefinitions = new Dictionary<string, GameObjectDefinition>();
        }

        public void ConditionallyAddGameObjectDefinition(string id, GameObjectDefinition def)
        {
            // Stores or replaces the definition for the id; a later call with the same id wins.
            _gameObjectDefinitions[id] = def;
        }

        public GameObjectDefinition GetGameObjectDefinition(string id)
        {
            // The dictionary indexer throws KeyNotFoundException for an id with no stored
            // definition, and CreateEntity fails the same way.
            return _gameObjectDefinitions[id];
        }

        public GameEntity CreateEntity(string id, TData data)
        {
            var entity = new GameEntity();

            entity.Renderer = new MeshRenderModule(_messageBus);
            entity.Renderer.SpriteName = id;
            entity.Renderer.Layer = "Agent";

            entity.Spatial = new SimpleSpatialModule(entity);

            entity.AddModule(_gameObjectDefinitions[id]);
            entity.AddModule(CreateAgentModule(id, data));

            AddModules(entity, data);
            ModifyEntity(entity, data);

            return entity;
        }

        protected virtual AgentModule CreateAgentModule(string id, TData data)
        {
            // By default every agent gets a stroll behaviour over the terrain fetched in the
            // constructor; subclasses override this to choose another.
            return new AgentModule(new StrollBehaviour(_terrain));
        }

        protected virtual void AddModules(GameEntity entity, TData data)
        {
        }

        protected virtual void ModifyEntity(GameEntity entity, TData data)
        {
        }

        public virtual void DeInitialize()
        {
        }
    }
}
