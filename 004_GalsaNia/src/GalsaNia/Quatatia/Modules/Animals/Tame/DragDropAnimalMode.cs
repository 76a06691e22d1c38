/*
 * Drag-and-drop mode for dropping an inventory animal into the park. Construct looks up an
 * enclosure among the non-ground entities at the drop cell. It then gives MoveAndDoSomething a
 * success action that runs CreateAnimalInEnclosureCommand with that enclosure, and a failure
 * action that cancels the drag.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Core.Game.Entities;
using System.Linq;
using GalsaNia.Quatatia.Modules.Enclosures;

namespace GalsaNia.Quatatia.Modules.Animals.Tame
{
    public class DragDropAnimalMode : DragDropConstructionMode
    {
        public DragDropAnimalMode(DragDropManager manager, IMessageBus messageBus, IInventorySlot draggedObject, UnityEngine.UI.Image cursor, DragDropControle controle) : base(manager, messageBus, draggedObject, cursor, controle)
        {
        }

        protected override void Construct()
        {
            // The enclosure is captured at drop time rather than when the action runs, and it may
            // be null. In that case the command skips validation and does nothing.
            GameEntity enclosure = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.GetNonGroundEntitiesAt(_currentCell).FirstOrDefault(e => e.HasModule<EnclosureContainerModule>());

            System.Action construct = () => {
                AnimalDataProvider provider = _entity.GetModule<AnimalDataProvider>();
                CreateAnimalInEnclosureCommand command = new CreateAnimalInEnclosureCommand(_inventorySlot, provider, enclosure);
                command.Execute();
            };

            System.Action failCallback = () =>
            {
                Cancel();
            };

            _entity.GetModule<EntityInteractionModule>().MoveAndDoSomething(construct, failCallback);
        }
    }
}
