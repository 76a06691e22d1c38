/*
 * Builds enclosure entities. After the base modules it adds a placement module, one shared data
 * provider, and a container module filled from the current instance's entity manager; priced
 * templates also get an unlock module and a pin.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Unlock;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.WebServices.Batches;

namespace GalsaNia.Quatatia.Modules.Enclosures {
	public class EnclosureFactory : GenericFactory<VOEnclosureTemplate, VOEnclosure>
	{	
		private IExtensionManager _extensions;

		public EnclosureFactory (
			IInstanceManager instanceManager,
			IMessageBus messageBus, 
			IBatchManager executionBatchManager, 
			ISoundManager soundManager, 
			IDialogueManager dialogueManager,
			IExtensionManager extensions) : base(messageBus, "enclosure", executionBatchManager, soundManager, dialogueManager, instanceManager)
		{
			_instanceManager = instanceManager;
			_extensions = extensions;
		}

		#region implemented abstract members of BaseFactory
		protected override void AddModules(GameEntity entity, VOEnclosureTemplate enclosure, VOEnclosure data, GameObjectDefinition gameObjectDefinition)
		{
			base.AddModules(entity, enclosure, data, gameObjectDefinition);
            entity.AddModule(new ConstructionPlacableModule(entity, _instanceManager));

			// This one provider instance is handed to the container module and twice to the unlock
			// module, so they all share the same enclosure data object.
			var enclosureDataProvider = new EnclosureDataProvider(entity, enclosure, data, _executionBatchManager, _extensions);
			entity.AddModule(enclosureDataProvider);

			var enclosureContainerModule = new EnclosureContainerModule(enclosureDataProvider, entity, _messageBus);
			entity.AddModule(enclosureContainerModule);
			// Contained entities are looked up in the entity manager of whichever instance is
			// current when the factory runs.
			enclosureContainerModule.InitializeContainedEntities(_instanceManager.Current.EntityManager);
			
			// Templates without a price get neither the unlock module nor the pin.
			if(enclosure.Price != null)
			{
				var unlockModule = new UnlockModule(entity, enclosureDataProvider, enclosureDataProvider, _messageBus, "grundstuek_gesperrt", "buyEnclosure", "popup_buy_enclosure_title", "popup_buy_enclosure_content");
				entity.AddModule(unlockModule);
				
				entity.AddModule(new PinModule(_messageBus, _instanceManager, PinPosition.Default));
			}
		}
		#endregion
	}
}
