/*
 * Park state: the last simulation update time and tick, unlocked extension ids, dropped products,
 * loot tables and the player. Loot tables and player are read-only.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.Modules.Player;

namespace GalsaNia.Quatatia.Park
{
    public interface IPark
    {
        DateTime last_sim_update { get; set; }
        int last_sim_tick { get; set; }

        List<string> UnlockedExtensions { get; set; }
        List<DroppedProduct> ProductsInPark { get; set; }
        List<VOLootTable> LootTables { get; }
        VOPlayer Player { get; }
    }
}
