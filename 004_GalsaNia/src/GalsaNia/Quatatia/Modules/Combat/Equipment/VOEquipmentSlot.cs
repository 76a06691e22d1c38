/*
 * Inventory slot value object for equipment, serialized with its id under the _id JSON key. The
 * explicit IInventorySlot members cast between the interface types and the concrete VOUserProduct
 * and ProductCategory array, so only those concrete types can be assigned through the interface.
 * Replacing an item keeps the previous product id readable afterwards.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Combat.Equipment {
    public class VOEquipmentSlot : IInventorySlot {

        [JsonProperty("_id")]
        public MongoId Id { get; set; }
        public ProductCategory[] Categories { get; set; }
        public VOUserProduct Item { get; set; }
        public bool Locked { get; set; }
        public IInventory Inventory { get; set; }
        public bool Equipped { get; set; }
        public bool Hidden { get; set; }

        IUserProduct IInventorySlot.Item {
            get {
                return Item;
            }

            set {
                // The product being replaced stays readable in LastItemId.
                if (Item != null) {
                    // Only written when an item was present; filling an empty slot leaves the
                    // earlier LastItemId unchanged.
                    LastItemId = Item.ProductId;
                }
                Item = (VOUserProduct)value;
            }
        }

        IEnumerable<ProductCategory> IInventorySlot.Categories {
            get {
                return Categories;
            }

            set {
                Categories = (ProductCategory[])value;
            }
        }

        public string LastItemId { get; set; }

        /// <summary>
        /// Reports room for a single unit whatever the template, e.g. 1 even for a product that
        /// stacks elsewhere.
        /// </summary>
        public int GetSpaceForProduct(IProductTemplate template) {
            return 1;
        }
    }
}
