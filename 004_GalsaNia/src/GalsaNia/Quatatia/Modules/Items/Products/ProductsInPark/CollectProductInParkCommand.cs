/*
 * Collects dropped park products into the inventory at a cell. After the base command executes,
 * each slot update is matched to a dropped product by product id, that product's amount is
 * reduced, and a pickup sound and ProductCollectedMessage follow. The matched ids and the cell
 * coordinates go into the transfer data. OnProductAdded shows a flying icon from the cell's screen
 * position to the inventory slot.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Sound;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark
{
    public class CollectProductInParkCommand : CollectProductCommand
    {
        private readonly IEnumerable<DroppedProduct> _products;
        private readonly Cell _cell;
        private readonly ISoundManager _soundManager;
        private readonly List<string> _droppedProductsIds = new List<string>();

        public CollectProductInParkCommand(IEnumerable<InventorySlotUpdateInfo> infos, IEnumerable<DroppedProduct> products,
            Cell cell, ISoundManager soundManager) : base(infos, true)
        {
            _products = products;
            _cell = cell;
            _soundManager = soundManager;
        }

        public override string CommandName
        {
            get
            {
                return "collectProductInPark";
            }
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            data.Add("cell_x", _cell.X);
            data.Add("cell_y", _cell.Y);
            data.Add("cell_z", _cell.Z);
            // Filled by ExecuteCommand, with one entry per slot update.
            data.Add("dropped_product_ids", _droppedProductsIds);
        }

        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();
            foreach (InventorySlotUpdateInfo info in this._infos)
            {
                // Matching is by product id only, so the first dropped product with that id is
                // used; products must contain a match for every update's product id.
                DroppedProduct droppedProduct = _products.FirstOrDefault((p) => p.ProductId == info.ProductId);
                _droppedProductsIds.Add(droppedProduct.Id);
                // Example: a stack of 10 with an update of 4 leaves 6, which subscribers of the
                // message then see.
                droppedProduct.Amount -= info.Amount;
                this._soundManager.PlaySound("pickup");
                _messageBus.Publish(new ProductCollectedMessage(this, droppedProduct));
            }
        }

        protected override void OnProductAdded(InventorySlotUpdateInfo info)
        {
            // Converts the cell's world position into the "UI_Ingame" canvas space as the effect's
            // start point.
            Vector2 uivalue = global::GalsaNia.Quatatia.Helper.WorldGUIUtils.World2UIPosition(CellExtensions.ToWorldPos(_cell), "UI_Ingame");
            MoveSpriteVisualEffect effect = new CollectEffect(ProductUtils.GetProductImageSprite(_productManager.GetTemplate(info.ProductId)),
                uivalue, InventoryWidget.Instance.GetSlotPosition(info.Slot), info.Amount);
            _messageBus.Publish(new EffectMessage(this, effect));
        }
    }
}
