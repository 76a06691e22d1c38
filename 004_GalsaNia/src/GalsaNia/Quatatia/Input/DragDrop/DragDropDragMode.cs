using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Input.DragDrop
{
    /// <summary>
    /// Drag of an inventory slot out into the scene: follows the cell under the pointer, tells the
    /// scene drop handler under the pointer when the drag enters or leaves it, and commits when
    /// the drag ends. The plain commit hands the slot to the scene drop handler under the pointer
    /// (a pattern to the park object); subclasses build from it instead.
    /// </summary>
    public class DragDropDragMode : DragDropInputMode
    {
        protected readonly Image _cursor;
        protected PointerEventData _draggedEventData;
        protected Cell _currentCell;

        private ISceneDropHandler _hoveredDropHandler;

        public DragDropDragMode(DragDropManager manager, IMessageBus messageBus, IInventorySlot draggedObject, Image cursor, DragDropControle controle) : base(controle)
        {
            _manager = manager;
            _messageBus = messageBus;
            _draggedObject = draggedObject;
            _cursor = cursor;
        }

        /// <summary>
        /// Hides the cursor icon, as the dragged object shows in the scene, and marks the drop
        /// targets.
        /// </summary>
        public override void Start()
        {
            _running = true;
            if (_cursor != null)
            {
                _cursor.enabled = false;
            }
            HighlightObjects();
        }

        public override void SetCurrentCell(Cell cell)
        {
            if (_running && cell != null && cell != _currentCell)
            {
                OnCellChanged(cell);
            }
        }

        public override void SetDown(bool down, Cell cell)
        {
            SetCurrentCell(cell);
        }

        public override void OnClicked(Cell cell)
        {
            SetCurrentCell(cell);
        }

        protected virtual void OnCellChanged(Cell cell)
        {
            _currentCell = cell;
        }

        public override void OnDrag(PointerEventData eventData)
        {
            _draggedEventData = eventData;

            var handler = FindSceneDropHandler();
            if (handler != _hoveredDropHandler)
            {
                if (_hoveredDropHandler != null)
                {
                    _hoveredDropHandler.OnDragOut(eventData);
                }
                if (handler != null)
                {
                    handler.OnDragOver(eventData);
                }
                _hoveredDropHandler = handler;
            }
        }

        /// <summary>
        /// Ends the mode through the input manager, which commits it and returns to the default
        /// mode.
        /// </summary>
        public override void OnEndDrag(PointerEventData eventData)
        {
            _draggedEventData = eventData;
            if (_running)
            {
                ServiceLocator.Instance.GetService<IInputManager>().StopInputMode(InputModeStop.Commit);
            }
        }

        public override void Commit()
        {
            _running = false;
            _manager.ResetCursor();
            ClearArrows();
            CheckSceneDrop();
        }

        public override void Cancel()
        {
            _running = false;
            _manager.ResetCursor();
            ClearArrows();
            if (_hoveredDropHandler != null && _draggedEventData != null)
            {
                _hoveredDropHandler.OnDragOut(_draggedEventData);
            }
            _hoveredDropHandler = null;
        }

        /// <summary>
        /// Text shown when the dragged item is thrown away.
        /// </summary>
        protected virtual string GetErrorMessage()
        {
            return Loca.Get("popup_text_discard_item");
        }

        /// <summary>
        /// Offers the drop to the scene drop handler under the pointer; true if it took it, else
        /// announces that no drop target was found (the inventory then offers to throw the item
        /// away).
        /// </summary>
        protected bool CheckSceneDrop()
        {
            _hoveredDropHandler = null;
            var handler = FindSceneDropHandler();
            bool dropped = handler != null && handler.OnDrop(_draggedEventData);
            if (!dropped)
            {
                _messageBus.Publish(new NoDropTargetFoundMessage(this, DragDropManager.ItemBeingDragged, GetErrorMessage()));
            }
            return dropped;
        }

        private ISceneDropHandler FindSceneDropHandler()
        {
            var camera = Camera.main;
            if (_draggedEventData == null || camera == null)
            {
                return null;
            }

            RaycastHit hit;
            if (!Physics.Raycast(camera.ScreenPointToRay(_draggedEventData.position), out hit) || hit.collider == null)
            {
                return null;
            }
            return hit.collider.GetComponentInParent<ISceneDropHandler>();
        }
    }
}
