using GalsaNia.Quatatia.Modules.Inventory;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    /// <summary>
    /// The player's warehouse: an inventory whose slots extend the inventory manager's own.
    /// </summary>
    public interface IWarehouseData : IInventory, IInventoryExtensionProvider
    {
    }
}
