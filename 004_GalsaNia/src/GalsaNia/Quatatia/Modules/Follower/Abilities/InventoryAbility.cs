/*
 * A follower ability that gives follower data an inventory. ExtendData builds a new
 * VOFollowerInventory with InventorySize empty slots, each with a fresh MongoId and no product
 * categories. The other two overrides do nothing.
 */
using System;
using GalsaNia.Quatatia.Modules.Follower.Inventory;
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Modules.Items;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Inventory;

namespace GalsaNia.Quatatia.Modules.Follower.Abilities
{
    [Serializable]
    public class InventoryAbility : FollowerAbility
    {
        [JsonProperty("inventory_size")]
        public int InventorySize { get; set; }

        public override void FollowerSelected(VOFollower follower)
        {
        }

        public override void AddBackendParams(VOFollower follower, Dictionary<string, object> backendParams)
        {
        }

        public override void ExtendData(VOFollower data)
        {
            // Data that already has an inventory keeps it, so calling this again never replaces
            // existing slots or their items.
            if (data.Inventory != null) return;

            var inventorySlots = new List<VOInventorySlot>();
            
            // An InventorySize of zero or less gives an inventory with an empty slot array, and 3
            // gives three slots.
            for (int i = 0; i < InventorySize; i++)
            {
                inventorySlots.Add(new VOInventorySlot
                {
                    Id = MongoId.CreateNew(),
                    Categories = new ProductCategory[0]
                });
            }
            
            data.Inventory = new VOFollowerInventory
            {
                Slots = inventorySlots.ToArray()
            };
        }
    }
}
