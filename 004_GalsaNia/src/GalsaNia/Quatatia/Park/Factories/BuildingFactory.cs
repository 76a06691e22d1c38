/*
 * Builds building entities from templates on top of the shared factory steps, choosing extra
 * modules from what the template holds and from its building type. AddModules first lets the base
 * add the common modules, then attaches pinning, placement and one data provider. The upgrade,
 * production and warehouse modules all share that provider. ModifyData fills in the data only for
 * newly created buildings. ModifyEntity runs after the modules exist, so it can check them and
 * move an entity that has a portal module.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Quatatia.Modules.MiniGames.Gambling;
using GalsaNia.Quatatia.Modules.DailyMap.Portal;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Items.Products.EntityModules;
using GalsaNia.Quatatia.Modules.Inhabitants.EntityModules;
using GalsaNia.Quatatia.Modules.Items.Production;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Upgrades;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.WebServices.Batches;
using System;
using System.Collections.Generic;
using System.Linq;
using UDebug = UnityEngine.Debug;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items;
using GalsaNia.Quatatia.Modules.Containers;

namespace GalsaNia.Quatatia.Park.Factories
{
    public class BuildingFactory : GenericFactory<VOBuildingTemplate, VOBuilding>
    {
        private readonly IProductionManager _productionManager;
        private readonly ITerrain _terrain;
        private IPaymentManager _paymentManger;
        private IExtensionManager _extensionManager;
        private IInventoryManager _inventory;
        private IGameConstants _gameConstants;
        private IConstructionManager _constructionManager;

        public BuildingFactory(IMessageBus messageBus, IBatchManager executionBatchManager, ISoundManager soundManager, IInstanceManager instanceManager, IDialogueManager dialogueManager, IInventoryManager inventory)
            : base(messageBus, "buildings", executionBatchManager, soundManager, dialogueManager, instanceManager)
        {
            // These services are looked up once here, so a service registered with the locator
            // later is not picked up. The inventory comes in through the constructor instead.
            _terrain = ServiceLocator.Instance.GetService<ITerrain>();
            _productionManager = ServiceLocator.Instance.GetService<IProductionManager>();
            _paymentManger = ServiceLocator.Instance.GetService<IPaymentManager>();
            _extensionManager = ServiceLocator.Instance.GetService<IExtensionManager>();
            _gameConstants = ServiceLocator.Instance.GetService<IGameConstants>();
            _constructionManager = ServiceLocator.Instance.GetService<IConstructionManager>();
            _inventory = inventory;
        }

        public override bool BuildsFromConstructionCategory(GalsaNia.Quatatia.Modules.Construction.ConstructionCategory category)
        {
            // Only the Building category is claimed; the base answers false for every category.
            return category == ConstructionCategory.Building;
        }

        protected override void AddModules(GameEntity entity, VOBuildingTemplate template, VOBuilding data, GameObjectDefinition gameObjectDefinition)
        {
            base.AddModules(entity, template, data, gameObjectDefinition);

            // Kept in a local because the player warehouse module below is given this same pin
            // module instance.
            var pinModule = new PinModule(_messageBus, _instanceManager, PinPosition.Default);

            entity.AddModule(new BuildingPlacableModule(entity, _instanceManager));
            entity.AddModule(pinModule);

            // This one data provider instance is passed to the upgrade, production and warehouse
            // modules built below.
            var dataProvider = new BuildingDataProvider(entity, template, data, _executionBatchManager, _messageBus, _extensionManager);

            entity.AddModule(dataProvider);

            // Upgrade and production modules are added only when the template lists upgrades or
            // production slots; a null list means the building gets neither.
            if (template.upgrades != null)
            {
                var upgrade = new UpgradeModule(template.upgrades, data.Upgrades, dataProvider, _messageBus, _paymentManger, _gameConstants);
                entity.AddModule(upgrade);
            }

            if (template.production_slots != null)
            {
                var production = new ProductionEntityModule(_executionBatchManager, _messageBus, _productionManager, dataProvider, _extensionManager, _inventory, _constructionManager);
                entity.AddModule(production);
            }

            if (template.building_type == BuildingType.PLAYER)
            {
                entity.AddModule(new WarehouseProviderModule(_messageBus, pinModule, dataProvider, _inventory));
            }
            else if (template.building_type == BuildingType.NPC)
            {

            }
            else if (template.building_type == BuildingType.GAMBLE)
            {
                entity.AddModule(new GambleModule(_messageBus, ServiceLocator.Instance.GetService<GambleManager>()));
                // Removing it after the modules above were added leaves gamble buildings without a
                // BuildingDataProvider module.
                entity.RemoveModules<BuildingDataProvider>();
            }
            else if (template.building_type == BuildingType.DWARF_DWELLING)
            {
                entity.AddModule(new LivingSpaceProviderModule(_instanceManager, _messageBus));
            }
        }

        protected override void ModifyData(VOBuildingTemplate template, VOBuilding data)
        {
            base.ModifyData(template, data);

            // An id already present in the data is kept; only a missing or empty one falls back to
            // the template id.
            if (string.IsNullOrEmpty(data.building_id))
            {
                data.building_id = template.Id;
            }

            // The slot list is always replaced with a fresh one built from the template, so any
            // slots in the incoming data are discarded. A template with three slot templates gives
            // three VOProductionSlot entries, each tagged with the template id, and sets
            // MaxProduction to 10. Without slot templates the list stays empty and MaxProduction
            // is left untouched.
            data.production_slots = new List<VOProductionSlot>();
            if (template.production_slots != null)
            {
                foreach (var prodSlotTemplate in template.production_slots)
                {
                    data.production_slots.Add(new VOProductionSlot(prodSlotTemplate, template.Id));
                }
                data.MaxProduction = 10;
            }
        }

        protected override void ModifyEntity(GameEntity entity, VOBuilding data)
        {
            base.ModifyEntity(entity, data);

            // Runs after AddModules, so the check sees the modules added so far. The move replaces
            // the cell taken from the data; when no player spawn point node exists, the entity
            // stays where the data placed it.
            if (entity.HasModule<PortalModule>())
            {
                var spawnPoint = _terrain.GetSpawnPointNavigationNodes().FirstOrDefault(node => node.SpawnPoint.Type == SpawnPointType.Player);
                if (spawnPoint != null)
                {
                    entity.Spatial.MoveTo(spawnPoint.Center.FromWorldCell());
                }
            }
        }
    }
}
