/*
 * Builds material supplier entities. It adds, in order: a placeable module, the
 * MaterialSupplierDataProvider, an EnergyEntityModule, and one harvest module chosen by whether
 * the template has a price. It then applies an initial empty renderer state and adds a PinModule.
 * The harvest modules find the PinModule through Owner.GetModule at run time. Suppliers created
 * from a template id are flagged as user placed. Loaded data gets a non-null BonusItems list.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Park.MaterialSupplier;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.MaterialSupplier.EntityModules;
using GalsaNia.Quatatia.WebServices.Batches;

namespace GalsaNia.Quatatia.Park.MaterialSupplier
{
    /// <summary>
    /// Factory for material suppliers.
    /// </summary>
	public class MaterialSupplierFactory : GenericFactory<VOMaterialSupplierTemplate, VOMaterialSupplier>
	{
		IToolsManager _toolsManager;
		IExtensionManager _extensions;
        IEnergyManager _energyManager;
        IInventoryManager _inventoryManager;
        IConstructionManager _constructionManager;

		/// <summary>
		/// The base factory is registered under the "material" key. The tools and extension
		/// managers come from the ServiceLocator rather than the parameters, so they must be
		/// registered before this factory is built.
		/// </summary>
		public MaterialSupplierFactory(IInstanceManager instanceManager, IMessageBus messageBus, IBatchManager executionBatchManager,
									   ISoundManager soundManager, ICoroutineStarter coroutineStarter, IDialogueManager dialogueManager,
                                       IEnergyManager energyManager, IInventoryManager inventoryManager, IConstructionManager constructionManager)
            : base(messageBus, "material", executionBatchManager, soundManager, dialogueManager, instanceManager)
		{
            _instanceManager = instanceManager;
            _energyManager = energyManager;
            _inventoryManager = inventoryManager;
            _constructionManager = constructionManager;

			var serviceLocator = ServiceLocator.Instance;
			_toolsManager = serviceLocator.GetService<IToolsManager>();
			_extensions = serviceLocator.GetService<IExtensionManager>();
		}

		public override bool BuildsFromConstructionCategory(ConstructionCategory category)
		{
			return category == ConstructionCategory.MaterialSupplier;
		}

		/// <summary>
		/// forcedId is passed on; every supplier made here is flagged as user placed, which is
		/// what allows collecting it later.
		/// </summary>
		public override GameEntity CreateNewEntityByTemplateId(string templateId, MongoId forcedId = null)
		{
            GameEntity materialSupplier = base.CreateNewEntityByTemplateId(templateId, forcedId);
            MaterialSupplierDataProvider dataProvider = materialSupplier.GetModule<MaterialSupplierDataProvider>();
            // This flag also makes AvoidContextMenuWhenHandled false for the supplier.
            dataProvider.Data.UserPlaced = true;
            return materialSupplier;
        }

        protected override void ModifyEntity(GameEntity entity, VOMaterialSupplier data)
        {
            base.ModifyEntity(entity, data);

            // Data that arrives without bonus items gets an empty list, so later code can iterate
            // without a null check.
            if (data.BonusItems == null)
            {
                data.BonusItems = new List<VOBonusProduct>();
            }
        }

        protected override void AddModules (GameEntity entity, VOMaterialSupplierTemplate template, VOMaterialSupplier data, GameObjectDefinition gameObjectDefinition)
		{
            base.AddModules (entity, template, data, gameObjectDefinition);
            entity.AddModule(new GenericEntityPlacableModule(entity, _instanceManager));

            // The data provider is added before the harvest modules because both take it in their
            // constructors.
            MaterialSupplierDataProvider dataProvider = new MaterialSupplierDataProvider(entity, template, data,  _executionBatchManager, _messageBus, _extensions, _inventoryManager, _constructionManager);
			entity.AddModule(dataProvider);

            // add module for request energy to all material suppliers
            EnergyEntityModule energyEntityModule = new EnergyEntityModule(_energyManager, _dialogueManager, _messageBus);
            // The same energy module instance goes to HarvestMaterialSupplierModule for its energy
            // checks.
            entity.AddModule(energyEntityModule);

            // A template with a price gets the premium unlock module; all others get the regular
            // harvest module. An entity never gets both.
            if (dataProvider.Template.Price != null) {
                entity.AddModule(new HarvestPremiumMaterialSupplierModule(dataProvider));
            }
            else {
                entity.AddModule(new HarvestMaterialSupplierModule(dataProvider, _messageBus, _toolsManager, energyEntityModule));
            }

            // This check looks only at QuarriesLeft, not the completion timer; the provider's
            // CheckState covers that case on the next simulation update. "empty_finished" is
            // preferred when the renderer has it.
            if (dataProvider.Data.QuarriesLeft <= 0)
            {
                if (entity.Renderer.HasState("empty_finished"))
                {
                    entity.Renderer.State = "empty_finished";
                }
                else
                {
                    entity.Renderer.State = "empty";
                }
            }

            entity.AddModule(new PinModule(_messageBus, _instanceManager, PinPosition.Default));
		}
	}
}
