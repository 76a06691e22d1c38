/*
 * A slot holding an IUserProduct, with a MongoId, a settable owning IInventory, category filters,
 * lock, equip and hide flags, and LastItemId. GetSpaceForProduct returns an int capacity for a
 * given template.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Inventory
{
    public interface IInventorySlot
    {
        IUserProduct Item { get; set; }

        MongoId Id { get; }
        bool Locked { get; set; }

        IEnumerable<ProductCategory> Categories { get; set; }

        IInventory Inventory { get; set; }
        
        bool Equipped { get; set; }

        bool Hidden { get; set; }

        int GetSpaceForProduct(IProductTemplate template);

        string LastItemId { get; }
    }
}
