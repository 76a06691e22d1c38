/*
 * Builds the game entities of a puzzle from its data record, using object definitions registered
 * beforehand by id. An unsolved puzzle yields an optional reset switch entity carrying the
 * PuzzleDataProvider. It also yields one entity per part, with a data provider module chosen by
 * the part's class, and one entity per triggered object that watches those part providers. Every
 * entity gets a mesh renderer and a spatial footprint taken from its definition, so each
 * referenced definition must be added through ConditionallyAddGameObjectDefinition before entities
 * are created.
 */
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.PuzzleTypes;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Scripts;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Modules;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Triggers.Commands;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Park.EntityModules;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles
{
    public class PuzzleFactory : IGameObjectDefinitionRepository
    {
        protected readonly IInstanceManager _instanceManager;
		protected readonly IMessageBus _messageBus;
		protected readonly ITerrain _terrain;

        /// <summary>
        /// Definitions keyed by game object id; an id missing here makes entity creation throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<string, GameObjectDefinition> _gameObjectDefinitions;

        public PuzzleFactory(IInstanceManager instanceManager, IMessageBus messageBus)
        {
            _instanceManager = instanceManager;
            _messageBus = messageBus;

            _gameObjectDefinitions = new Dictionary<string, GameObjectDefinition>();
        }

		public IEnumerable<GameEntity> CreatePuzzleEntities(VOPuzzle data)
		{
			var entities = new List<GameEntity>();

			// A solved puzzle yields an empty list, so none of its objects are placed.
			if(data.Solved) return entities;

			PuzzleDataProvider puzzleDataProvider = null;
			// Without a GameObjectId there is no reset switch, and the parts are not registered
			// with any PuzzleDataProvider, so nothing can solve or reset them through one.
			if(!string.IsNullOrEmpty(data.GameObjectId))
			{
				var puzzleResetSwitch = CreateResetSwitch(data);
				puzzleDataProvider = puzzleResetSwitch.GetModule<PuzzleDataProvider>();
				entities.Add(puzzleResetSwitch);
			}

            List<PuzzlePartDataProvider> puzzleParts = new List<PuzzlePartDataProvider>();
			foreach (var part in data.Parts)
			{
				var puzzlePart = CreatePuzzlePart(part);
				entities.Add(puzzlePart);
				if(puzzleDataProvider != null)
				{
					puzzleDataProvider.RegisterPuzzlePart(puzzlePart.GetModule<PuzzlePartDataProvider>());
				}
				// Collected whether or not a reset switch exists, because every triggerable is
				// built from this list.
				puzzleParts.Add(puzzlePart.GetModule<PuzzlePartDataProvider>());
			}

			// All part providers exist before any triggerable is built, which matters because
			// TriggerableDataProvider resolves its dependencies in its constructor.
			foreach (var triggerable in data.TriggeredObjects)
			{
				var triggerableEntity = CreateTriggerable(triggerable, puzzleParts);
				entities.Add(triggerableEntity);
			}

			return entities;
		}

		private GameEntity CreateResetSwitch(VOPuzzle data)
		{
			var entity = new GameEntity();
			entity.Renderer = new MeshRenderModule(_messageBus);
			entity.Renderer.SpriteName = data.GameObjectId;
			entity.Renderer.Layer = "GameObject";

			var def = _gameObjectDefinitions[data.GameObjectId];
			entity.Spatial = new SpatialModule(entity);
			// Position comes from the data's cells, and the occupied footprint comes from the
			// definition.
			entity.Spatial.Init(data.CellX, data.CellY, def.occupation.Clone(), data.CellZ);

			entity.AddModule(_gameObjectDefinitions[data.GameObjectId]);
			entity.AddModule(new PuzzleDataProvider(data, _messageBus));
            entity.AddModule(new EntityInteractionModule(entity, _messageBus, _instanceManager));
			return entity;
		}

		private GameEntity CreatePuzzlePart(IPuzzlePart data)
		{
			var entity = new GameEntity();
			entity.Renderer = new MeshRenderModule(_messageBus);
			entity.Renderer.SpriteName = data.GameObjectId;
			entity.Renderer.Layer = "GameObject";

			var def = _gameObjectDefinitions[data.GameObjectId];
			entity.Spatial = new SpatialModule(entity);
			entity.Spatial.Init(data.CellX, data.CellY, def.occupation.Clone(), data.CellZ);

			entity.AddModule(_gameObjectDefinitions[data.GameObjectId]);
			entity.AddModule(new EntityInteractionModule(entity, _messageBus, _instanceManager));
			AddPartModule(entity, data);
			return entity;
		}

		private void AddPartModule(GameEntity ent, IPuzzlePart data)
		{
			// Subclass checks run in this order, and a part of any other class gets no provider
			// module. Pressure plates get no PinModule, while movables and levers need one for
			// their pins.
			if(data is VOMovable)
			{
				ent.AddModule(new MovableDataProvider(data as VOMovable, _messageBus));
				ent.AddModule(new PinModule(_messageBus, _instanceManager, PinPosition.Default));
			} else if(data is VOPressSwitch)
			{
				ent.AddModule(new PressSwitchDataProvider(data as VOPressSwitch));
			} else if(data is VOSwitch)
			{
				ent.AddModule(new SwitchDataProvider(data as VOSwitch));
				ent.AddModule(new PinModule(_messageBus, _instanceManager, PinPosition.Default));
			}
		}

		private GameEntity CreateTriggerable(VOTriggerable data, IEnumerable<PuzzlePartDataProvider> puzzleParts)
		{
			var entity = new GameEntity();
			entity.Renderer = new MeshRenderModule(_messageBus);
			entity.Renderer.SpriteName = data.GameObjectId;
			entity.Renderer.Layer = "GameObject";

			var def = _gameObjectDefinitions[data.GameObjectId];
			entity.Spatial = new SpatialModule(entity);
			entity.Spatial.Init(data.CellX, data.CellY, def.occupation.Clone(), data.CellZ);

			entity.AddModule(_gameObjectDefinitions[data.GameObjectId]);
			entity.AddModule(new TriggerableDataProvider(data, puzzleParts));
			return entity;
		}

		public void ConditionallyAddGameObjectDefinition(string id, GameObjectDefinition def)
        {
            // Adds or replaces the definition for the id; there is no condition despite the name.
            _gameObjectDefinitions[id] = def;
        }

        public GameObjectDefinition GetGameObjectDefinition(string id)
        {
            // Throws KeyNotFoundException for an id that was never added.
            return _gameObjectDefinitions[id];
        }
    }
}
