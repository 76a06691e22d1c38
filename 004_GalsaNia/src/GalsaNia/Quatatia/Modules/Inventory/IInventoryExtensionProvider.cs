/*
 * Supplies extra inventory slots as a sequence, registered through IInventoryManager.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Inventory
{
    public interface IInventoryExtensionProvider
    {
        IEnumerable<IInventorySlot> GetSlots();
    }
}
