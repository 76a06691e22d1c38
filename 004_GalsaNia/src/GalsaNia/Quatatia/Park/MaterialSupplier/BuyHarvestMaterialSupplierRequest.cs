/*
 * A paid request that harvests a material supplier once. ExecuteCommand runs the base payment
 * step, then drops the template's products and publishes them as one message. It rolls each loot
 * slot, redeeming any hits at the supplier's cell. On the final quarry it also drops any
 * uncollected bonus items. It then records the cell, uses up one quarry and removes the supplier
 * if it does not respawn. AddTransferData sends the cell, products and loot built during that
 * step. Before ExecuteCommand has run, those fields are zero or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using GalsaNia.Core.Service;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;

namespace GalsaNia.Quatatia.Park.MaterialSupplier
{
    public class BuyHarvestMaterialSupplierRequest : BasePaymentRequest<BuyHarvestMaterialSupplierRequest>
    {
        /// <summary>
        /// Gives access to the supplier's template, data, owning entity and remaining quarries.
        /// </summary>
        protected MaterialSupplierDataProvider _dataProvider;
        protected List<DroppedProduct> _droppedProducts;

        protected List<VOLoot> _loot;
        ILootManager _lootManager;

        int _cellZ;
        int _cellY;
        int _cellX;

        /// <summary>
        /// Loot manager is looked up once here and reused for every loot slot.
        /// </summary>
        public BuyHarvestMaterialSupplierRequest(IBasePrice price, MaterialSupplierDataProvider dataProvider) : base(price, 1)
        {
            _dataProvider = dataProvider;
            _lootManager = ServiceLocator.Instance.GetService<ILootManager>();
        }

        public override string CommandName
        {
            get
            {
                return "buyHarvestMaterialSupplier";
            }
        }

        void DropProducts()
        {
            _droppedProducts = new List<DroppedProduct>();
            // A template without products still publishes a DropProductsMessage, with an empty
            // list.
            if (_dataProvider.Template.Products != null)
            {
                foreach (var product in _dataProvider.Template.Products)
                {
                    _droppedProducts.Add(new DroppedProduct()
                    {
                        ProductId = product.ProductId,
                        Amount = Mathf.RoundToInt(product.Amount),
                        CellX = _dataProvider.Owner.Spatial.Cell.X,
                        CellY = _dataProvider.Owner.Spatial.Cell.Y,
                        CellZ = _dataProvider.Owner.Spatial.Cell.Z
                    });
                }
            }

            _messageBus.Publish(new DropProductsMessage(this, _droppedProducts));

            _loot = new List<VOLoot>();
            if (_dataProvider.Template.LootSlots != null)
            {
                foreach (var ls in _dataProvider.Template.LootSlots)
                {
                    // Range(0, 100) gives an int from 0 to 99, so a Chance of 30 hits on 30 of 100
                    // values. A Chance of 100 or more always hits, and 0 or less never does.
                    if (UnityEngine.Random.Range(0, 100) < ls.Chance)
                    {
                        VOLoot l = _lootManager.GetRandomLoot(ls.LootTableId);
                        // A loot table that yields nothing adds no entry and redeems nothing.
                        if (l != null)
                        {
                            _loot.Add(l);
                            _lootManager.RedeemLoot(l, _dataProvider.Owner.Spatial.Cell.X, _dataProvider.Owner.Spatial.Cell.Y, _dataProvider.Owner.Spatial.Cell.Z);
                        }
                    }
                }
            }

            // Checked before ExecuteCommand decrements, so 1 here means this harvest is the last
            // one.
            if (_dataProvider.QuarriesLeft == 1)
            {
                List<DroppedProduct> bonusItems = new List<DroppedProduct>();
                foreach (var bonusProduct in _dataProvider.Data.BonusItems)
                {
                    if (!bonusProduct.Collected)
                    {
                        bonusItems.Add(new DroppedProduct()
                        {
                            ProductId = (string)bonusProduct.ProductId,
                            Amount = bonusProduct.Amount,
                            CellX = _dataProvider.Owner.Spatial.Cell.X,
                            CellY = _dataProvider.Owner.Spatial.Cell.Y,
                            CellZ = _dataProvider.Owner.Spatial.Cell.Z
                        });
                        // Marked collected so a bonus item is never dropped twice.
                        bonusProduct.Collected = true;
                    }
                }
                if (bonusItems.Count > 0)
                {
                    _messageBus.Publish(new DropProductsMessage(this, bonusItems));
                }
            }
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            data.Add("instance_id", _dataProvider.Id);

            data.Add("cell_x", _cellX);
            data.Add("cell_y", _cellY);
            data.Add("cell_z", _cellZ);


            data.Add("products", _droppedProducts);
            data.Add("loot", _loot);

            // This request never uses a tool, so the field is always sent as null.
            data.Add("used_tool", null);
        }

        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();

            // Products are dropped before the count is lowered, so the final-quarry check above
            // still sees 1.
            DropProducts();

            _cellX = _dataProvider.Owner.Spatial.Cell.X;
            _cellY = _dataProvider.Owner.Spatial.Cell.Y;
            _cellZ = _dataProvider.Owner.Spatial.Cell.Z;

            _dataProvider.QuarriesLeft--;

            // With Respawn set, nothing more happens here and the count stays at zero.
            if (_dataProvider.QuarriesLeft == 0 && _dataProvider.Template.Respawn == false)
            {
                _dataProvider.Owner.EntityManager.RemoveEntity(_dataProvider.Owner);
            }
        }
    }
}
