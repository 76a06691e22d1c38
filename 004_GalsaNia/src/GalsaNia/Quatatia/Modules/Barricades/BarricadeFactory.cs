/*
 * Builds barricade entities on top of the base factory, which is configured with the key
 * barricade. After the base modules, it adds a BarricadeDataProvider, an UnlockModule wired to
 * that provider, and a PinModule at the default pin position.
 */
using GalsaNia.Core.Game.Entities;

using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Unlock;
using GalsaNia.Quatatia.Modules.Extension;

namespace GalsaNia.Quatatia.Modules.Barricades
{
	public class BarricadeFactory : GenericFactory<VOBarricadeTemplate, VOBarricade>
    {
        private IExtensionManager _extensions;

		public BarricadeFactory(IMessageBus messageBus,
								 IBatchManager executionBatchManager,
								 ISoundManager soundManager,
				                 IDialogueManager dialogueManager,
				                 IInstanceManager instanceManager,
                                  IExtensionManager extensions)
			:base(messageBus, "barricade", executionBatchManager, soundManager, dialogueManager, instanceManager)
		{
            _extensions = extensions;
		}

		protected override void AddModules(GameEntity entity, VOBarricadeTemplate template, VOBarricade data, GameObjectDefinition gameObjectDefinition)
		{
			// A null data is only logged. Construction carries on, and the null is passed on to
			// the base modules and to the provider.
			if (data == null)
			{
				Logger.Log("[Barricade] data cannot be null", LogLevel.ERROR);
			}
			// Base modules are added before the barricade modules.
			base.AddModules(entity, template, data, gameObjectDefinition);


            BarricadeDataProvider provider = new BarricadeDataProvider(entity, template, data, _executionBatchManager, _messageBus, _extensions);
			entity.AddModule(provider);
            // The provider fills both provider arguments. The title key is built from the
            // template's unlock type in lower case, so an UnlockType that prints as Repair yields
            // unlock_barricade_repair_title.
            entity.AddModule(new UnlockModule(entity, provider, provider, _messageBus,
                "icon_repair",
                "pin_type_unlock_barricade",
                "unlock_barricade_" + template.UnlockType.ToString().ToLower() + "_title",
                template.UnlockText));
			entity.AddModule(new PinModule(_messageBus, _instanceManager, PinPosition.Default));
		}
	}
}
