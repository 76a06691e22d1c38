/*
 * Builds the player character entity on top of the generic character factory. AddModules attaches
 * animation, attachment, player, fishing and dialogue speaker modules, sets the idle state and
 * places the entity at the cell stored in the player data. ModifyEntity then moves the entity to
 * the terrain's player spawn point when one exists. One animation module instance goes both to the
 * entity and to the player module, so they share the same object. The agent module gets an empty
 * behaviour list.
 */
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Attachment;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.EntityModules;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Fishing;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Resource;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Quatatia.User; 

namespace GalsaNia.Quatatia.Modules.Player {
	public class PlayerFactory : CharacterFactory<IPlayer> {
		private IGameObjectPool _gameObjectPool;
		private IEnergyManager _energyManager;
		private IUserManager _userManager;
		private IDialogueManager _dialogueManager;

		public PlayerFactory(IInstanceManager instanceManager, IMessageBus messageBus, IEnergyManager energyManager,
			IDialogueManager dialogueManager) : base(instanceManager, messageBus) {
			// The pool and the user manager come from the service locator rather than the
			// constructor, so both must be registered before a factory is created.
			_gameObjectPool = ServiceLocator.Instance.GetService<IGameObjectPool>();
			_energyManager = energyManager;
			_userManager = ServiceLocator.Instance.GetService<IUserManager>();
			_dialogueManager = dialogueManager;
		}

		protected override void AddModules(GameEntity entity, IPlayer data) {
			base.AddModules(entity, data);
			var animationModule = new AnimationModule();
			entity.AddModule(animationModule);
			entity.AddModule(new AttachmentModule(_gameObjectPool, _messageBus));
			var module = new PlayerModule(animationModule, data, _energyManager, _dialogueManager);
			entity.AddModule(module);
			entity.AddModule(new FishingModule(_messageBus));
			entity.CurrentState = GameEntityState.idle;
			entity.Spatial.MoveTo(data.cell_x, data.cell_y, data.cell_z);
			entity.AddModule(new DialogueSpeakerModule(new UnityEngine.Color(255, 194f / 255, 77f / 255),
				"player", _dialogueManager));
		}

		protected override AgentModule CreateAgentModule(string id, IPlayer data) {
			// The list stays empty, so the player's agent starts with no behaviours of its own.
			var behaviours = new System.Collections.Generic.List<IAgentBehaviour>();
			var module = new AgentModule(behaviours);
			return module;
		}

		protected override void ModifyEntity(GameEntity entity, IPlayer data) {
			base.ModifyEntity(entity, data);
			// Without a player spawn point the entity keeps whatever position it already had.
			var node = _terrain.GetSpawnPoint(SpawnPointType.Player);
			if (node != null) {
				entity.Spatial.MoveTo(node.Center.FromWorldCell());
			}
		}
	}
}
