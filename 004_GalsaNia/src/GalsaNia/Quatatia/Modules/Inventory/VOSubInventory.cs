/*
 * Inventory stored inside a user product. It checks whether a product may go in by category
 * restrictions and, if asked, by free space. It also stops the owning product from being placed
 * inside itself.
 */
using System.Linq;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Inventory
{
    public class VOSubInventory : VOInventory
    {
        public IUserProduct Item { get; internal set; }

        public bool HasSpace(IProductTemplate product, int amount)
        {
            bool hasSpace = false;

            // Stops at the first empty slot or at a same-product slot whose stack can still take
            // the amount. Example: MaxStack 10, 7 held, adding 4 gives 11, so the search goes on.
            foreach (var slot in this.Slots)
            {
                if (slot.Item == null)
                {
                    hasSpace = true;
                }
                else if(slot.Item.ProductId == product.Id)
                {
                    hasSpace = slot.Item.Count + amount <= product.MaxStack;
                }

                if (hasSpace)
                    break;
            }

            return hasSpace;
        }

        public bool MayInsert(IProductTemplate template, int amount, bool alsoCheckForSpace = false)
        {
            var inventoryTemplate = Item.ProductTemplate.GetExtensionData<SubInventoryProductTemplate>();

            // With restrictions set, the product must share at least one category with them.
            if ((inventoryTemplate.RestrictedCategories.Count > 0 && ! template.Categories.Any(c => inventoryTemplate.RestrictedCategories.Contains(c))))
                return false;

            if (alsoCheckForSpace)
                return this.HasSpace(template, amount);
            else
                return true;
        }

        public bool MayInsert(IUserProduct product, bool alsoCheckForSpace = false)
        {
            // Refuses to put the container product into its own sub-inventory.
            if (product.HasExtensionData<SubInventoryProductData>() && product.GetExtensionData<SubInventoryProductData>().SubInventory == this)
                return false;

            return MayInsert(product.ProductTemplate, product.Count, alsoCheckForSpace);
        }
    }
}
