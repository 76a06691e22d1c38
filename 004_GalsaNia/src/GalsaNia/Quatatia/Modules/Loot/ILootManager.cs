/*
 * Loot tables keyed by string id. GetRandomLoot returns a VOLoot for a table, and AddLootToTable
 * adds a loot id with an amount.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Items.Consumables;
using GalsaNia.Quatatia.Modules.Items.Production;
using GalsaNia.Quatatia.Modules.Items.Production.DataTransfer;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;

namespace GalsaNia.Quatatia.Modules.Loot
{
    public interface ILootManager
    {
        VOLoot GetRandomLoot(string lootTableId);

        /// <summary>
        /// Turns a VOLoot into a DroppedProduct at the given three-part cell.
        /// </summary>
        DroppedProduct RedeemLoot(VOLoot loot, int cellX, int cellY, int cellZ);

        void AddLootToTable(string lootTableId, string lootId, int amount);
    }
}
