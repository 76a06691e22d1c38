/*
 * Extension data of a user product that owns a sub-inventory, deserialized from "sub_inventory".
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Inventory
{
    public class SubInventoryProductData : IUserProductExtension
    {
        public IUserProduct UserProduct { get; set; }

        [JsonProperty("sub_inventory")]
        public IInventory SubInventory { get; set; }

        /// <summary>
        /// True when no slot holds an item, including when there are no slots.
        /// </summary>
        public bool IsEmpty()
        {
            foreach (var slot in SubInventory.Slots)
            {
                if (slot.Item != null)
                    return false;
            }

            return true;
        }

    }

}
