/*
 * Command that opens a container and hands out its contents. ExecuteCommand marks the container
 * data as open. With a key slot, it reports the tool as used and counts a keyed opening; otherwise
 * it counts an unkeyed one. It then drops random loot per loot slot, drops stored bonus items at
 * the container's cell, grants experience and redeems loot. Finally it bumps the per-template
 * "<id>_container_opened" statistic that SpecificContainerOpenedCondition reads. The transfer data
 * adds the container id and the key slot id, or null without a key.
 */
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.User.Level;

namespace GalsaNia.Quatatia.Modules.Containers.Commands
{
    public class OpenContainerCommand : AbstractDropProductsCommand
    {
        private readonly ContainerDataProvider _dataProvider;
        private IToolsManager _toolsManager;
        private IInventorySlot _keySlot;

        public OpenContainerCommand(ContainerDataProvider dataProvider, IInventorySlot keySlot)
        {
            _dataProvider = dataProvider;
            _keySlot = keySlot;
            _toolsManager = ServiceLocator.Instance.GetService<IToolsManager>();
        }

        protected override void ExecuteCommand()
        {
            // open is set first, so the local data already reads as open for the rest of the
            // command.
            _dataProvider.Data.open = true;
            OpenServer();
        }

        private void OpenServer()
        {
            if (_keySlot != null)
            {
                // The key slot must hold an item with ITool extension data.
                var tool = _keySlot.Item.GetExtensionData<ITool>();
                _toolsManager.ToolUsed(tool, _keySlot);
                _statistics.IncrementStat("containers_opened_key");
            }
            else
            {
                _statistics.IncrementStat("containers_opened_no_key");
            }

            DropLoot();
            _statistics.IncrementStat(_dataProvider.Template.Id + "_container_opened");
        }
        
        private void DropLoot()
        {
            // LootSlots may be null, but BonusItems is iterated without a check and must be
            // non-null.
            if (_dataProvider.Template.LootSlots != null)
            {
                foreach (var slot in _dataProvider.Template.LootSlots)
                {
                    DropRandomLoot(slot.Chance, slot.LootTableId);
                }
            }

            foreach (var bonusItem in _dataProvider.Data.BonusItems)
            {
                DropBonusItem(bonusItem, _dataProvider.Owner.Spatial.Cell.X, _dataProvider.Owner.Spatial.Cell.Y, _dataProvider.Owner.Spatial.Cell.Z);
            }

            // Experience is granted only for a positive gain and a container that has a stored Id.
            if (_dataProvider.Template.ExperienceGain > 0 && _dataProvider.Data.Id != null)
            {
                ServiceLocator.Instance.GetService<IUserLevelProvider>().GrantXp(_dataProvider.Template.ExperienceGain, _dataProvider.Owner.Spatial.Cell.ToWorldPos(), true);
            }
            RedeemLoot(_dataProvider.Owner.Spatial.Cell.X, _dataProvider.Owner.Spatial.Cell.Y, _dataProvider.Owner.Spatial.Cell.Z);
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            data.Add("container_id", _dataProvider.Data.Id);
            // The cast gives the conditional a string type so that a null slot id can be added.
            data.Add("slot_id", _keySlot != null ? _keySlot.Id : (string) null);
        }

        public override string CommandName
        {
            get { return "openContainer"; }
        }
    }
}
