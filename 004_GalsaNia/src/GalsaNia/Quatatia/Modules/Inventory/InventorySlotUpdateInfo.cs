/*
 * Input for CollectProductCommand describing one addition: an amount of a product for a slot, plus
 * a JSON token handed to AddItemToSlot.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Items;
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Inventory
{
    public class InventorySlotUpdateInfo
    {
        public InventorySlotUpdateInfo () {}
        public IInventorySlot Slot { get; set; }

        public int Amount { get; set; }
        
        public string ProductId { get; set; }

        public JObject Token { get; set; }
    }
}
