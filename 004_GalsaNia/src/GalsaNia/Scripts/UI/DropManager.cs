/*
 * Collects the drop handlers on a GameObject and routes Unity pointer and drop events to them.
 * Drag start and end messages from the message bus are broadcast to every handler. Drops and
 * pointer-enter go only to the first registered handler whose CheckDrop accepts the dragged item,
 * while pointer-exit goes to all of them.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Input.DragDrop;
using UnityEngine.EventSystems;

namespace GalsaNia.Scripts.UI
{
    using UnityEngine;

    public class DropManager : ViewModelBehavior, UnityEngine.EventSystems.IDropHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Handlers in registration order. That order decides which handler wins when more than one
        /// accepts an item.
        /// </summary>
        private List<IDropHandler> _handler = new List<IDropHandler>();

        /// <summary>
        /// Both subscriptions are passed to AddSubscribtionForCleanup together with the bus
        /// subscription.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            AddSubscribtionForCleanup(_bus.Subscribe<BeginDragMessage>(OnBeginDrag));
            AddSubscribtionForCleanup(_bus.Subscribe<EndDragMessage>(OnEndDrag));
        }

        private void OnEndDrag(EndDragMessage msg)
        {
            foreach (var h in _handler)
            {
                h.DragStopped();
            }
        }

        private void OnBeginDrag(BeginDragMessage msg)
        {
            foreach (var h in _handler)
            {
                h.DragStarted();
            }
        }

        public void RegisterDropHandler(IDropHandler handler)
        {
            _handler.Add(handler);
        }

        /// <summary>
        /// Stops at the first accepting handler, so one item is dropped into at most one handler.
        /// </summary>
        public void OnDrop(PointerEventData eventData)
        {
            foreach (var h in _handler)
            {
                // Check if the current drophandler can drop the object
                if (h.CheckDrop())
                {
                    h.Drop();
                    break;
                }
            }
        }

        /// <summary>
        /// Highlights only the first accepting handler, the same one OnDrop would choose.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            foreach (var h in _handler)
            {
                // Check if the current drophandler can drop the object
                if (h.CheckDrop())
                {
                    h.PointerEntered(eventData);
                    break;
                }
            }
        }

        /// <summary>
        /// Goes to every handler without checking, since any of them may have highlighted on enter.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            foreach (var h in _handler)
            {
                h.PointerExited(eventData);
            }
        }
    }

}
