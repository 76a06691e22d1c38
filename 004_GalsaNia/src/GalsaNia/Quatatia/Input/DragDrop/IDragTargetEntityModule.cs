/*
 * Entity module contract whose MayDrop answers, as a bool, whether a dragged object may be
 * dropped.
 */
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.Input.DragDrop
{
    public interface IDragTargetEntityModule : IGameEntityModule
    {
        bool MayDrop (object draggedObject);
    }
}
