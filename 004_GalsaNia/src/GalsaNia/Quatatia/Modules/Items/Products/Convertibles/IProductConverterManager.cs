/*
 * Converts the product in an inventory slot, and finds a source template by product id.
 */
using GalsaNia.Quatatia.Modules.Inventory;

namespace GalsaNia.Quatatia.Modules.Items.Products.Convertibles
{
    public interface IProductConverterManager
    {
        void ConvertProduct(IInventorySlot product);

        IProductTemplate FindProductSource(string productId);
    }
}
