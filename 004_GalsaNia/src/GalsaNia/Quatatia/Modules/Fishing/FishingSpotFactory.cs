/*
 * Factory for fishing-spot entities under the type name "fishingspot". AddModules gives each
 * entity an energy module, a FishingSpotDataProvider wired to the tools, energy and extension
 * managers, and a pin module, and then adds the base factory's modules.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Core.Utils;

namespace GalsaNia.Quatatia.Modules.Fishing
{
	public class FishingSpotFactory : GenericFactory<VOFishingSpotTemplate, VOFishingSpot>
	{
        private IEnergyManager _energyManager;
        private GalsaNia.Quatatia.Modules.Extension.IExtensionManager _extensionManager;
        private IToolsManager _toolsManager;

		public FishingSpotFactory(IMessageBus messageBus, IBatchManager executionBatchManager, ISoundManager soundManager, IDialogueManager dialogueManager, IInstanceManager instanceManager, IToolsManager toolsManager, IEnergyManager energyManager, GalsaNia.Quatatia.Modules.Extension.IExtensionManager extensionManager)
			: base(messageBus, "fishingspot", executionBatchManager, soundManager, dialogueManager, instanceManager)
		{
            _toolsManager = toolsManager;
            _energyManager = energyManager;
            this._extensionManager = extensionManager;
		}

		protected override void AddModules(GameEntity entity, VOFishingSpotTemplate template, VOFishingSpot data, GameObjectDefinition gameObjectDefinition)
		{

			// Null data is only logged; building goes on and the provider receives null.
			if (data == null)
			{
				Logger.Log("[FishingSpot] data cannot be null", LogLevel.ERROR);
			}

            // The same energy module instance goes to the entity and to the data provider, so both
            // check one energy state.
            var energyModule = new EnergyEntityModule(_energyManager, _dialogueManager, _messageBus);
            entity.AddModule(energyModule);

			entity.AddModule(new FishingSpotDataProvider(entity, template, data, _executionBatchManager, _messageBus, _toolsManager, energyModule, this._extensionManager));

			// Added after the provider, which is why the provider fetches its PinModule lazily.
			entity.AddModule(new PinModule(_messageBus, _instanceManager, PinPosition.Default));
			base.AddModules(entity, template, data, gameObjectDefinition);
		}
	}
}
