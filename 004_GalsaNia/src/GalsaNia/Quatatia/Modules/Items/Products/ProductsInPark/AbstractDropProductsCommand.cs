/*
 * Base for commands that drop products into the park. Subclasses drop fixed products, roll random
 * loot, redeem the rolled loot and drop bonus items at cells, and each step records transfer data
 * in its own list. AddTransferData adds these lists to the command payload. Loot must be rolled
 * with DropRandomLoot before RedeemLoot walks every rolled entry. The services come from the
 * service locator when the command is constructed.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Loot;
using UnityEngine;
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark
{
    public abstract class AbstractDropProductsCommand : AbstractCommand
    {
        private readonly IProductsInParkManager _productsInPark;
        private readonly ILootManager _lootManager;
        private readonly List<DroppedProductTransferData> _droppedProducts = new List<DroppedProductTransferData>();
        private readonly List<DroppedProductTransferData> _lootedProducts = new List<DroppedProductTransferData>();
        private readonly List<DroppedProductTransferData> _bonusProducts = new List<DroppedProductTransferData>();
        private readonly List<VOLoot> _loot = new List<VOLoot>();

        public AbstractDropProductsCommand()
        {
            _productsInPark = ServiceLocator.Instance.GetService<IProductsInParkManager>();
            _lootManager = ServiceLocator.Instance.GetService<ILootManager>();
        }

        protected void DropFixedProduct(string productId, int amount, int cellX, int cellY, int cellZ)
        {
            DroppedProduct product = _productsInPark.DropProduct(productId, amount, cellX, cellY, cellZ);
            _droppedProducts.Add(product.GetTransferData());
        }

        protected void DropRandomLoot(float chance, string lootTableId)
        {
            // chance is a percentage: the int overload of Random.Range returns 0 to 99, so a
            // chance of 25 succeeds on 25 of the 100 values and 100 or more always succeeds.
            if (Random.Range(0, 100) < chance)
            {
                VOLoot loot = _lootManager.GetRandomLoot(lootTableId);
                // A roll that yields no loot adds nothing.
                if (loot != null)
                {
                    _loot.Add(loot);
                }
            }
        }

        protected void RedeemLoot(int cellX, int cellY, int cellZ)
        {
            foreach (VOLoot current in _loot)
            {
                DroppedProduct droppedProduct = _lootManager.RedeemLoot(current, cellX, cellY, cellZ);
                // A failed redemption still adds null, so the looted list stays aligned one to one
                // with _loot.
                _lootedProducts.Add(droppedProduct != null ? droppedProduct.GetTransferData() : null);
            }
        }

        protected void DropBonusItem(VOBonusProduct bonusItem, int cellX, int cellY, int cellZ)
        {
            // The Collected flag keeps a bonus item from dropping twice.
            if (!bonusItem.Collected)
            {
                DroppedProduct product = _productsInPark.DropProduct(bonusItem.ProductId, bonusItem.Amount, cellX, cellY, cellZ, bonusItem.Token);
                _bonusProducts.Add(product.GetTransferData());
                bonusItem.Collected = true;
            }
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("dropped_products", _droppedProducts);
            data.Add("dropped_random_loot", _lootedProducts);
            data.Add("dropped_bonus_items", _bonusProducts);
            // The loot list goes along under "loot" as well as the redeemed products.
            data.Add("loot", _loot);
        }
    }
}
