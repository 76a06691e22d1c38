/*
 * Drag controller for a dragged user product; HighlightObjects is overridden to do nothing, so no
 * targets are highlighted.
 */
using GalsaNia.Quatatia.Input.DragDrop;

namespace GalsaNia.Quatatia.Modules.Items.Products.DragDrop
{
    public class DragUserProductControle : DragDropControle
    {
        public DragUserProductControle(object draggedObject) : base(draggedObject)
        {
        }

        public override void HighlightObjects()
        {
        }
    }
}
