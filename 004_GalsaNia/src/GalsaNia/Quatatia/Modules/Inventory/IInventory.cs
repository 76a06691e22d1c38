/*
 * Exposes its slots as an IInventorySlot array through a getter only.
 */
namespace GalsaNia.Quatatia.Modules.Inventory
{
    public interface IInventory
    {
        IInventorySlot[] Slots { get; }
    }
}
