/*
 * OnDrop returns a bool for the given pointer data, while OnDragOut and OnDragOver receive the
 * dragged event data.
 */
using UnityEngine.EventSystems;

namespace GalsaNia.Quatatia.Input.DragDrop
{
    public interface ISceneDropHandler
    {
        bool OnDrop (PointerEventData pointerData);
        
        void OnDragOut (PointerEventData _draggedEventData);
        void OnDragOver (PointerEventData _draggedEventData);
    }
}
