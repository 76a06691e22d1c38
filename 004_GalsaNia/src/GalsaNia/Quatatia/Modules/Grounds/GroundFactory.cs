/*
 * Builds ground entities on top of the generic park-object factory, passing "ground" to the base.
 * After the base modules it adds a GroundDataProvider, a FieldGroundModule when the data allows
 * the Field type, a default pin module and an energy module.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Grounds.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.WebServices.Batches;

namespace GalsaNia.Quatatia.Modules.Grounds
{
    public class GroundFactory : GenericFactory<VOGroundTemplate, VOGround>//base factory
    {
        IExtensionManager _extensions;
        IEnergyManager _energyManager;
        public GroundFactory(
            IInstanceManager instanceManager,
        IMessageBus messageBus,
        IBatchManager executionBatchManager,
        ISoundManager soundManager,
        IDialogueManager dialogueManager) 
        :base(messageBus, "ground", executionBatchManager,soundManager,dialogueManager,instanceManager)
        {
            // The extension and energy managers come from the service locator, unlike the other
            // dependencies, which are passed in.
            _extensions = ServiceLocator.Instance.GetService<IExtensionManager>();
            _energyManager = ServiceLocator.Instance.GetService<IEnergyManager>();
        }

        protected override void AddModules(GameEntity entity, VOGroundTemplate template, VOGround data, GameObjectDefinition gameObjectDefinition)
        {
            base.AddModules(entity, template, data, gameObjectDefinition);

            // The data provider is created first because FieldGroundModule wraps it.
            GroundDataProvider dataProvider = new GroundDataProvider(entity, template, data, _executionBatchManager, _extensions);
            entity.AddModule(dataProvider);

            if (data.AllowedTypes.Contains(GroundType.Field))
                entity.AddModule(new FieldGroundModule(dataProvider));
            entity.AddModule(new PinModule(_messageBus, _instanceManager,PinPosition.Default));
            // FieldGroundModule looks up EnergyEntityModule on its owner when clicked or hit, so
            // fields rely on this module being added.
            entity.AddModule (new EnergyEntityModule (_energyManager, _dialogueManager, _messageBus));
        }
    }
}
