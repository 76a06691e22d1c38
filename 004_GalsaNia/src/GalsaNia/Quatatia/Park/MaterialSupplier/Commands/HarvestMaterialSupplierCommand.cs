/*
 * Harvests a material supplier, with an optional tool from an inventory slot. ExecuteCommand
 * records the supplier's cell, then drops products, rolled loot and any final-quarry bonus items
 * there. It charges tool use, grants experience and energy costs, and counts a statistic. Finally
 * UpdateDataProvider uses up one quarry and either recharges or removes the supplier. The static
 * variant also records exhausted suppliers in the current park's data and sends their template and
 * static supplier ids.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Service;
using UnityEngine;

using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Interfaces;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.Park.MaterialSupplier.Commands
{
    public class HarvestMaterialSupplierCommand : AbstractDropProductsCommand
    {
        protected MaterialSupplierDataProvider _dataProvider;

        /// <summary>
        /// Null when harvesting bare-handed; a tool then scales amounts, loot chance and the use
        /// charged.
        /// </summary>
        protected IInventorySlot _usedToolSlot;

        protected int _cellX;
        protected int _cellY;
        protected int _cellZ;

        public HarvestMaterialSupplierCommand(MaterialSupplierDataProvider dataProvider, IInventorySlot usedToolSlot)
        {
            _dataProvider = dataProvider;
            _usedToolSlot = usedToolSlot;
        }

        public override string CommandName
        {
            get
            {
                return "harvestMaterialSupplier";
            }
        }

        protected override void ExecuteCommand()
        {
            // The cell is captured first because DropProducts reads these fields, and the entity
            // may be removed at the end.
            _cellX = _dataProvider.Owner.Spatial.Cell.X;
            _cellY = _dataProvider.Owner.Spatial.Cell.Y;
            _cellZ = _dataProvider.Owner.Spatial.Cell.Z;

            DropProducts();

            if (_usedToolSlot != null)
            {
                IToolTemplate template = _usedToolSlot.Item.ProductTemplate.GetExtensionData<IToolTemplate>();
                ServiceLocator.Instance.GetService<IToolsManager>().ToolUsed(
                    _usedToolSlot.Item.GetExtensionData<ITool>(),
                    _usedToolSlot,
                    Mathf.Max(1, Mathf.FloorToInt(_dataProvider.Template.ClicksNeeded / template.Power))
                );
            }

            // Experience is granted only for suppliers whose data has an id.
            if (_dataProvider.Template.ExperienceGain > 0 && _dataProvider.Data.Id != null)
            {
                ServiceLocator.Instance.GetService<IUserLevelProvider>().GrantXp(
                    (int)_dataProvider.Template.ExperienceGain,
                    _dataProvider.Owner.Spatial.Cell.ToWorldPos()
                );
            }

            if (_dataProvider.Template.EnergyNeeded > 0)
            {
                ServiceLocator.Instance.GetService<IEnergyManager>().ConsumeEnergy(_dataProvider.Template.EnergyNeeded);
            }

            // The key is the template id followed by "_material_supplier_harvested".
            _statistics.IncrementStat((string)_dataProvider.Template.Id + "_material_supplier_harvested", 1.0f);

            UpdateDataProvider();
        }

        void DropProducts()
        {
            // Without a tool every factor is 1, so template amounts and chances apply unchanged.
            int amountFactor = _usedToolSlot != null ? _usedToolSlot.Item.ProductTemplate.GetExtensionData<IToolTemplate>().AmountFactor : 1;
            if (_dataProvider.Template.Products != null)
            {
                foreach (var product in _dataProvider.Template.Products)
                {
                    // Amounts are multiplied by the tool's factor, so 3 units with a factor of 2
                    // drop 6.
                    DropFixedProduct(product.ProductId, product.Amount * amountFactor, _cellX, _cellY, _cellZ);
                }
            }

            float lootChanceFactor = _usedToolSlot != null ? _usedToolSlot.Item.ProductTemplate.GetExtensionData<IToolTemplate>().LootChanceFactor : 1.0f;
            if (_dataProvider.Template.LootSlots != null)
            {
                foreach (var lootSlot in _dataProvider.Template.LootSlots)
                {
                    // Scales the slot's chance, so a 20 chance with a 1.5 factor becomes 30.
                    DropRandomLoot(lootSlot.Chance * lootChanceFactor, lootSlot.LootTableId);
                }
            }

            // Checked before UpdateDataProvider decrements, so 1 means this is the final quarry.
            if (_dataProvider.QuarriesLeft == 1)
            {
                foreach (var bonusProduct in _dataProvider.Data.BonusItems)
                {
                    DropBonusItem(bonusProduct, _cellX, _cellY, _cellZ);
                }
            }

            // Loot rolled above is redeemed in one go at the supplier's cell.
            RedeemLoot(_dataProvider.Owner.Spatial.Cell.X, _dataProvider.Owner.Spatial.Cell.Y, _dataProvider.Owner.Spatial.Cell.Z);
        }

        protected virtual void UpdateDataProvider()
        {
            _dataProvider.QuarriesLeft--;

            // A respawning supplier with a charge time gets a completion time that far ahead and a
            // full QuarryAmount again. A respawning supplier with a ChargeTime of 0 matches
            // neither branch and stays at zero or below.
            if (_dataProvider.QuarriesLeft <= 0 && _dataProvider.Template.Respawn && _dataProvider.Template.ChargeTime > 0)
            {
                _dataProvider.Data.CompletionTime = EpochTime.FromDelta(_dataProvider.Template.ChargeTime);
                _dataProvider.QuarriesLeft = _dataProvider.Template.QuarryAmount;
            }
            else if (!_dataProvider.Template.Respawn && _dataProvider.QuarriesLeft <= 0)
            {
                // The remove effect is played at the supplier's center cell before its entity is
                // removed.
                string effectId = "RemoveEffect_" + (string)_dataProvider.Template.Id;
                var removeEffect = new RemoveVisualEffect(_dataProvider.Owner.Spatial.CenterCell.ToWorldPos(), effectId);
                _messageBus.Publish(new EffectMessage(this, removeEffect));

                _dataProvider.Owner.EntityManager.RemoveEntity(_dataProvider.Owner);
            }
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);

            // Kept in step with the experience check: suppliers without a data id send no instance
            // id.
            if (_dataProvider.Data.Id != null)
            {
                data.Add("instance_id", _dataProvider.Id);
            }

            // The tool is identified by its slot id, or sent as null without a tool.
            data.Add("used_tool", _usedToolSlot != null ? _usedToolSlot.Id : null);
        }
    }


    public class HarvestStaticMaterialSupplierCommand : HarvestMaterialSupplierCommand
    {
        public HarvestStaticMaterialSupplierCommand(MaterialSupplierDataProvider dataProvider, IInventorySlot usedToolSlot) 
            : base(dataProvider, usedToolSlot)
        {
        }

        public override string CommandName
        {
            get
            {
                return "harvestStaticMaterialSupplier";
            }
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);

            // Reads QuarriesLeft as it stands when the data is built, so these two fields go only
            // with an exhausted supplier.
            if (_dataProvider.QuarriesLeft <= 0)
            {
                data.Add("remember_state", _dataProvider.Data.RememberState);
                data.Add("static_supplier_id", _dataProvider.Data.StaticSupplierId);
            }
            data.Add("template_id", _dataProvider.Template.Id);
        }

        protected override void UpdateDataProvider()
        {
            base.UpdateDataProvider();
            // Runs after the base, so a respawning supplier with a charge time has already been
            // refilled and is not recorded. Only suppliers left at zero or below are added.
            if (_dataProvider.QuarriesLeft <= 0)
            {
                _instanceManager.Current.ParkManager.ParkData.HarvestedStaticSuppliers.Add(_dataProvider.Data.StaticSupplierId);
            }
        }

        /// <summary>
        /// The override is empty and does not call the base, so the base handling of the batch
        /// result is skipped for this command.
        /// </summary>
        public override void ActionDone(ExecutionBatchResult result)
        {
        }
    }
}
