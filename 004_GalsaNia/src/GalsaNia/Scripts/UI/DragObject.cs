/*
 * Forwards Unity's drag callbacks to the DragDropManager service and then to overridable hooks for
 * subclasses. Awake looks up the manager and the IDragObjectDataProvider on the same GameObject.
 * The provider is passed to the manager when a drag begins.
 */
namespace GalsaNia.Scripts.UI
{
    using System;

    using GalsaNia.Core.Service;
    using GalsaNia.Quatatia.Input.DragDrop;

    using UnityEngine;
    using UnityEngine.EventSystems;

    public class DragObject : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        protected DragDropManager _manager;
        protected IDragObjectDataProvider _data;

        private void Awake()
        {
            _manager = ServiceLocator.Instance.GetService<DragDropManager>();
            _data = gameObject.GetComponent<IDragObjectDataProvider>();
            // The component cannot work without a data provider, so a missing one throws in Awake
            // instead of failing later at drag start.
            if (_data == null)
            {
                throw new Exception("no IDragObjectDataProvider found on gameObject with DragObject component");
            }
        }

        /// <summary>
        /// The manager is told about the drag before the subclass hook runs, so overrides see the
        /// drag already started.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            _manager.DoDragDrop(_data);
            InternalBeginDrag(eventData);
        }

        protected virtual void InternalBeginDrag(PointerEventData eventData) {}

        public virtual void OnDrag(PointerEventData eventData)
        {
            _manager.OnDrag(eventData);
            InternalDrag(eventData);
        }

        protected virtual void InternalDrag(PointerEventData eventData) {}

        /// <summary>
        /// Unlike the other two callbacks this is not virtual; subclasses change end-of-drag
        /// behaviour only through InternalEndDrag.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            _manager.OnEndDrag(eventData);
            InternalEndDrag(eventData);
        }

        protected virtual void InternalEndDrag(PointerEventData eventData) {}
    }
}
