/*
 * Builds plant entities for the Plant construction category. ModifyData seeds a new plant's data
 * from its template: the full water requirement, a completion time of now, the full harvest count
 * and the template id. AddModules attaches an energy module, then the PlantDataProvider and
 * PlantWaterModule that share it, a pin module and a placement module. Services not passed to the
 * constructor are fetched from ServiceLocator when the factory is constructed.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.InfoBulletin;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.WebServices.Batches;
using EpochTime = GalsaNia.Quatatia.Helper.EpochTime;

namespace GalsaNia.Quatatia.Modules.Agriculture.Park
{
	public class PlantFactory : GenericFactory<VOPlantTemplate, VOPlant>
	{
		private readonly IPaymentManager _paymentManager;
		private IToolsManager _toolsManager;
		private IEnergyManager _energyManager;
		private IGameConstants _gameConstants;

		public PlantFactory(IInstanceManager instanceManager, IMessageBus messageBus, IBatchManager executionBatchManager, ISoundManager soundManager, IDialogueManager dialogueManager, IEnergyManager energyManager)
			: base(messageBus, "plant", executionBatchManager, soundManager, dialogueManager, instanceManager)
		{
			// _instanceManager is an inherited field; it is set here as well as being passed to
			// the base constructor.
			_instanceManager = instanceManager;
			_energyManager = energyManager;
			_paymentManager = ServiceLocator.Instance.GetService<IPaymentManager>();
			_toolsManager = ServiceLocator.Instance.GetService<IToolsManager>();
			_gameConstants = ServiceLocator.Instance.GetService<IGameConstants>();
		}

		public override bool BuildsFromConstructionCategory(ConstructionCategory category)
		{
			return category == ConstructionCategory.Plant;
		}

		protected override void ModifyData(VOPlantTemplate template, VOPlant data)
		{
			base.ModifyData(template, data);
			data.RequiredWater = template.RequiredWater;
			data.CompletionTime = EpochTime.FromDelta(0);   // New plant made by purchase needs to be water immediately to start growing
			// A new plant starts with the template's full MaxHarvest.
			data.RemainingHarvests = template.MaxHarvest;

			// plant_id backs VOPlant.TemplateId.
			data.plant_id = template.Id;
		}

		protected override void AddModules(GameEntity entity, VOPlantTemplate field, VOPlant data, GameObjectDefinition gameObjectDefinition)
		{
			base.AddModules(entity, field, data, gameObjectDefinition);
			// One energy module is created first and shared, so the harvest checks in
			// PlantDataProvider and the watering checks in PlantWaterModule use the same instance.
			EnergyEntityModule energyModule = new EnergyEntityModule(_energyManager, _dialogueManager, _messageBus);
			entity.AddModule(energyModule);
			PlantDataProvider dataProvider = new PlantDataProvider(entity, field, data, _executionBatchManager, _messageBus, _paymentManager, _gameConstants, energyModule);
			entity.AddModule(dataProvider);
			// PlantWaterModule takes the data provider, so the provider must be created before it.
			entity.AddModule(new PlantWaterModule(entity, _toolsManager, dataProvider, energyModule, _messageBus));

			// We need a pin for it
			entity.AddModule(new PinModule(_messageBus, _instanceManager, PinPosition.Default));

			entity.AddModule(new ConstructionPlacableModule(entity, _instanceManager));
		}
	}
}
