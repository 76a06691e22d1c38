/*
 * Builds decoration entities from templates and marks each one as decorated. After the shared base
 * modules it adds placement that uses the terrain, a data provider wired to the inventory,
 * construction and decoration managers, and a pin module. It claims only the Decoration
 * construction category.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Decoration;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.WebServices.Batches;

namespace GalsaNia.Quatatia.Park.Factories
{
    public class DecorationFactory : GenericFactory<VODecorationTemplate, VODecoration>
    {
        private ITerrain _terrain;
        private IInventoryManager _inventory;
        private IConstructionManager _constructions;
        private IDecorationManager _decorationManager;

        public DecorationFactory(
            IMessageBus messageBus,
            IBatchManager executionBatchManager,
            ISoundManager soundManager,
            IInstanceManager instanceManager,
            IDialogueManager dialogueManager,
            IDecorationManager decorationManager
        ) : base(messageBus, "decoration", executionBatchManager, soundManager, dialogueManager, instanceManager)
        {
            // Terrain, inventory and construction services are looked up once at construction,
            // while the decoration manager is passed in by the caller.
            _terrain = ServiceLocator.Instance.GetService<ITerrain>();
            _inventory = ServiceLocator.Instance.GetService<IInventoryManager>();
            _constructions = ServiceLocator.Instance.GetService<IConstructionManager>();
            _decorationManager = decorationManager;
        }


        protected override void AddModules(GameEntity entity, VODecorationTemplate template, VODecoration data, GameObjectDefinition gameObjectDefinition)
        {
            // Null data is only logged; the modules below are still created with it.
            if (data == null)
                Logger.Log("[Deco] data cannot be null", LogLevel.ERROR);

            // Base modules are added first, so the render state entries and interaction module
            // exist before the decoration-specific ones.
            base.AddModules(entity, template, data, gameObjectDefinition);
            entity.AddModule(new DecorationPlacableModule(entity, _instanceManager, _terrain));
            var decorationModule = new DecorationDataProvider(entity, template, data, _executionBatchManager, _messageBus,_inventory,_constructions,_decorationManager);
            entity.AddModule(decorationModule);
            entity.AddModule(new PinModule(_messageBus, _instanceManager, PinPosition.Default));
        }

        /// <summary>
        /// A decoration in the park counts towards the decoration value (see DecorationManager).
        /// </summary>
        protected override void ModifyEntity(GameEntity entity, VODecoration data)
        {
            base.ModifyEntity(entity, data);
            // The base CreateEntity sets the state to idle just before calling ModifyEntity, so
            // this assignment replaces idle with DECORATED for every decoration built here.
            entity.CurrentState = GameEntityState.DECORATED;
        }

        public override bool BuildsFromConstructionCategory(ConstructionCategory category){
            // True only for Decoration, false for every other category.
            return category == ConstructionCategory.Decoration;
        }

    }
}
