/*
 * Drop target that accepts every dropped inventory slot data without any check.
 */
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Scripts.UI;

namespace GalsaNia.Quatatia.Modules.Items.Products.Scripts
{
    public class DropInventorySlotHandler : DropHandler<InventorySlotData>
    {
        protected override bool MayDrop(InventorySlotData droppedObject)
        {
            return true;
        }
    }
}
