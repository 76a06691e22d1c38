using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Animals.Tame;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Patterns;
using GalsaNia.Scripts.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalsaNia.Quatatia.Input.DragDrop
{
    /// <summary>
    /// Runs the drag of a UI object: holds the dragged item while the drag lasts, moves the cursor
    /// icon with the pointer, starts the drag-and-drop input mode of an inventory item that builds a
    /// park object or is a pattern, hands the pointer events on to it and announces the start and
    /// end of each drag on the bus.
    /// </summary>
    public class DragDropManager
    {
        private readonly IMessageBus _messageBus;
        private readonly IInputManager _inputManager;
        private DragDropCursor _cursor;

        public DragDropManager(IMessageBus messageBus, IInputManager inputManager)
        {
            _messageBus = messageBus;
            _inputManager = inputManager;
        }

        /// <summary>
        /// The item of the running drag; null while nothing is dragged.
        /// </summary>
        public static IDragObjectDataProvider ItemBeingDragged { get; private set; }

        /// <summary>
        /// The scene's cursor; its icon is hidden until a drag starts.
        /// </summary>
        public void RegisterCursor(DragDropCursor cursor)
        {
            _cursor = cursor;
            ResetCursor();
        }

        public void DoDragDrop(IDragObjectDataProvider data)
        {
            ItemBeingDragged = data;

            if (_cursor != null && _cursor.DragDropIcon != null)
            {
                _cursor.DragDropIcon.sprite = data.Sprite;
                if (data.DragObjectPosition != null)
                {
                    _cursor.DragDropIcon.transform.position = data.DragObjectPosition.position;
                }
                _cursor.DragDropIcon.enabled = true;
                _cursor.DragDropIcon.gameObject.SetActive(true);
            }

            _messageBus.Publish(new BeginDragMessage(this));

            // An inventory item that builds a park object is dragged into the scene by its mode; a
            // pattern by the plain mode, which hands it to the park object under the pointer.
            var slot = data.DragSource as IInventorySlot;
            var plan = slot != null ? slot.Item.ProductTemplate.GetExtensionData<IConstructionPlan>() : null;
            var icon = _cursor != null ? _cursor.DragDropIcon : null;
            if (plan != null)
            {
                _inputManager.StartInputMode(plan.Category == ConstructionCategory.Animal
                    ? new DragDropAnimalMode(this, _messageBus, slot, icon, data.DragControle)
                    : new DragDropConstructionMode(this, _messageBus, slot, icon, data.DragControle));
            }
            else if (slot != null && slot.Item.ProductTemplate.HasExtensionData<IPatternTemplate>())
            {
                _inputManager.StartInputMode(new DragDropDragMode(this, _messageBus, slot, icon, data.DragControle));
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (_cursor != null && _cursor.DragDropIcon != null)
            {
                _cursor.DragDropIcon.transform.position = eventData.position;
            }

            // The running mode follows the cell under the pointer: where the camera's ray through
            // it meets the ground.
            var camera = Camera.main;
            var ray = camera != null ? camera.ScreenPointToRay(eventData.position) : new Ray();
            if (ray.direction.y < 0)
            {
                ((InputManager)_inputManager).InjectCurrentCell(ray.GetPoint(-ray.origin.y / ray.direction.y).ToCell());
            }

            var mode = CurrentDragDropMode;
            if (mode != null)
            {
                mode.OnDrag(eventData);
            }
        }

        /// <summary>
        /// The input mode gets the end first, while ItemBeingDragged still holds the item.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            var mode = CurrentDragDropMode;
            if (mode != null)
            {
                mode.OnEndDrag(eventData);
            }

            ResetCursor();
            ItemBeingDragged = null;
            _messageBus.Publish(new EndDragMessage(this));
        }

        /// <summary>
        /// Hides the cursor icon.
        /// </summary>
        public void ResetCursor()
        {
            if (_cursor != null && _cursor.DragDropIcon != null)
            {
                _cursor.DragDropIcon.sprite = null;
                _cursor.DragDropIcon.gameObject.SetActive(false);
            }
        }

        private DragDropInputMode CurrentDragDropMode
        {
            get { return _inputManager != null ? _inputManager.GetCurrentInputMode() as DragDropInputMode : null; }
        }
    }
}
