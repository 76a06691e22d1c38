/*
 * Builds container entities from templates, adding a container data provider and a pin module to
 * the modules the shared factory adds. The constructor takes the tools manager from its caller and
 * fetches the extension manager from the service locator, and both are handed to the data
 * provider. No construction category is claimed, so the base answer of false applies.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Containers;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Decoration;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Quatatia.Modules.Extension;

namespace GalsaNia.Quatatia.Park.Factories
{
    public class ContainerFactory : GenericFactory<VOContainerTemplate, VOContainer>
    {
        private IExtensionManager _extensions;
        private IToolsManager _toolsManager;

        public ContainerFactory(
            IMessageBus messageBus,
            IBatchManager executionBatchManager,
            ISoundManager soundManager,
            IInstanceManager instanceManager,
            IDialogueManager dialogueManager,
            IToolsManager toolsManager
            ) : base(messageBus, "containers", executionBatchManager, soundManager, dialogueManager, instanceManager)
        {
            _toolsManager = toolsManager;
            _extensions = ServiceLocator.Instance.GetService<IExtensionManager>();
        }

        protected override void AddModules(GameEntity entity, VOContainerTemplate template, VOContainer data, GameObjectDefinition gameObjectDefinition)
        {
            // A null data only logs an error; building carries on and the null is passed to the
            // data provider.
            if (data == null)
                Logger.Log("[Container] data cannot be null", LogLevel.ERROR);

            entity.AddModule(new ContainerDataProvider(entity, template, _executionBatchManager, data, _messageBus, _toolsManager, _extensions));
            entity.AddModule(new PinModule(_messageBus, _instanceManager, PinPosition.Default));

            // Unlike the building and decoration factories, the container modules are added before
            // the base modules rather than after.
            base.AddModules(entity, template, data, gameObjectDefinition);
        }
    }
}
