/*
 * Builds animal entities from a template and saved data, for the "animal" type and the Animal
 * construction category. Services come from the service locator, and entities go on the "Agent"
 * layer. The data provider is added first because the production, feed and tame modules and the
 * enclosure behaviour are all built around it. The movement behaviour is chosen from the saved
 * data.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Animals.Production;
using GalsaNia.Quatatia.Modules.Animals.Tame;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.WebServices.Batches;

namespace GalsaNia.Quatatia.Modules.Animals.Park
{
	public class AnimalFactory : GenericFactory<VOAnimalTemplate, VOAnimal>
	{
		private ICoroutineStarter _coroutineStarter;
		private IInventoryManager _inventory;
		private IEquipmentManager _equipment;
		private IProductManager _products;
		private ITerrain _terrain;

		public AnimalFactory (IInstanceManager instanceManager, IMessageBus messageBus, IBatchManager executionBatchManager, ISoundManager soundManager, IDialogueManager dialogueManager, ICoroutineStarter coroutineStarter) : base (messageBus, "animal", executionBatchManager, soundManager, dialogueManager, instanceManager)
		{
			_inventory = ServiceLocator.Instance.GetService<IInventoryManager> ();
			_equipment = ServiceLocator.Instance.GetService<IEquipmentManager> ();
			_products = ServiceLocator.Instance.GetService<IProductManager> ();
			_terrain = ServiceLocator.Instance.GetService<ITerrain> ();

			_coroutineStarter = coroutineStarter;
			_layerName = "Agent";
		}

		public override bool BuildsFromConstructionCategory (ConstructionCategory category)
		{
			return category == ConstructionCategory.Animal;
		}

		protected override void AddModules (GameEntity entity, VOAnimalTemplate animal, VOAnimal data, GameObjectDefinition gameObjectDefinition)
		{
			base.AddModules (entity, animal, data, gameObjectDefinition);

			AnimalDataProvider dataProvider = new AnimalDataProvider (entity, animal, data, _executionBatchManager, _inventory, _products);
			entity.AddModule (dataProvider);
			entity.AddModule (new AnimalProductionModule (dataProvider));
			entity.AddModule (new AnimalFeedModule (dataProvider, _inventory, _equipment, _products));
			entity.AddModule (new AnimalTameModule (dataProvider, _inventory, _products, _messageBus, _coroutineStarter));
			entity.AddModule (new PinModule (_messageBus, _instanceManager, PinPosition.Transform));
			entity.AddModule(new AnimalPlacementModule(entity, _dialogueManager));
			// AnimalInEnclosureBehaviour reserves and checks navigation nodes only when this
			// module is present.
			entity.AddModule (new NavigationReserverModule (entity, ReserveFlag.animal));

			// There are three cases. If InEnclosure is true, the animal gets the enclosure
			// behaviour whatever Tamed is. If InEnclosure and Tamed are both false, it flees the
			// player's entity and strolls. If InEnclosure is false and Tamed is true, no
			// AgentModule is added.
			if (!data.InEnclosure)
			{
				if (!data.Tamed)
				{
					entity.AddModule (new AgentModule (new FleeingBehaviour (_messageBus, _terrain) { Chaser = PlayerModule.Instance.Owner }, new StrollBehaviour (_terrain, 4)));
				}
			}
			else
			{
				entity.AddModule (new AgentModule (new AnimalInEnclosureBehaviour (_terrain, dataProvider)));
			}
		}

		protected override void ModifyEntity( GameEntity entity, VOAnimal data )
		{
			base.ModifyEntity( entity, data );
		}
	}
}
