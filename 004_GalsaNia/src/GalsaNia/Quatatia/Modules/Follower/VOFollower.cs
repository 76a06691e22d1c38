/*
 * Serialized state of one follower: its template id, an active flag, an optional inventory and
 * treasure hunt data. GetSlots exposes the inventory to the inventory system.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Follower.Abilities;
using GalsaNia.Quatatia.Modules.Follower.Inventory;
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Modules.Follower
{
    public class VOFollower : VOParkObject, IInventoryExtensionProvider
    {
        [JsonProperty("follower_id")]
        public string FollowerId { get; set; }

        [JsonProperty("active")]
        public bool Active { get; set; }
        
        [JsonIgnore]
        public override string TemplateId { get { return FollowerId; } }

        [JsonProperty("inventory")]
        public VOFollowerInventory Inventory { get; set; }

        [JsonProperty("treasure_data")]
        public VOTreasureHuntData TreasureData { get; set; }
        
        public IEnumerable<IInventorySlot> GetSlots()
        {
            // Inventory must be set before this is called; InventoryAbility.ExtendData creates it.
            return Inventory.Slots;
        }
    }
}
