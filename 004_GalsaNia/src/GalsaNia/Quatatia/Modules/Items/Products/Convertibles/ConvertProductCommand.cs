/*
 * Turns as much of one inventory slot's convertible product as possible into its result product.
 * ExecuteCommand removes whole batches of the input, then places the output back into the emptied
 * slot if it fits there, or else into slots found by the inventory manager. It bumps the
 * converted-product statistic for each placed amount. AddTransferData then reports the input and
 * each updated slot, so it relies on execution having run.
 */
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Statistics;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Products.Convertibles
{
    public class ConvertProductCommand : AbstractCommand
    {
        private IUserProduct _product;
        private int _input;
        private IInventorySlot _slot;
        private IInventoryManager _inventoryManager;
        private IEnumerable<InventorySlotUpdateInfo> _slotsToUpdate;

        public ConvertProductCommand(IInventorySlot slot)
        {
            _slot = slot;
            // The product is captured now, because after removal the slot's Item may be gone.
            _product = slot.Item;
            _inventoryManager = ServiceLocator.Instance.GetService<IInventoryManager>();
        }

        protected override void ExecuteCommand()
        {
            var extensionData = _product.ProductTemplate.GetExtensionData<ConvertibleProductExtension>();
            var resultTemplate = _productManager.GetTemplate(extensionData.Result);

            // Only whole batches convert: Count 7 with RequiredAmount 3 gives 2 batches and an
            // input of 6, and with ResultAmount 2 an output of 4.
            var possibleCount = Mathf.FloorToInt(_product.Count / extensionData.RequiredAmount);
            _input = possibleCount * extensionData.RequiredAmount;
            var output = possibleCount * extensionData.ResultAmount;

            // Removal comes first so the check below sees whether the slot was emptied.
            _inventoryManager.RemoveFromSlot(_slot, _input);

            // If the slot is now empty and one stack of the result holds the whole output, the
            // output goes straight back into this slot.
            if (_slot.Item == null && resultTemplate.MaxStack >= output)
            {
                _slotsToUpdate = new InventorySlotUpdateInfo[] {new InventorySlotUpdateInfo() {Slot = _slot, Amount = output}};
            }
            else
            {
                // Otherwise the inventory manager chooses the slots and amounts for the output.
                _slotsToUpdate = _inventoryManager.GetFittingSlots(resultTemplate, output);
            }

            foreach (var slotData in _slotsToUpdate)
            {
                var result = _product.ProductTemplate.GetExtensionData<ConvertibleProductExtension>().Result;
                _inventoryManager.AddItemToSlot(slotData.Slot, result, slotData.Amount, null);
                // The statistic key is per result product, so ConvertProductCondition can watch
                // it.
                _statistics.IncrementStat(StatisticTypes.getProductConvertedField(result), slotData.Amount);
            }
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("slot_id", _slot.Id);
            data.Add("product_id", _product.ProductId);
            data.Add("input", _input);
            var updatedSlots = new List<InventorySlotUpdateData>();
            foreach (var updatedSlot in _slotsToUpdate)
            {
                updatedSlots.Add(new InventorySlotUpdateData() {Amount = updatedSlot.Amount, SlotId = updatedSlot.Slot.Id });
            }
            data.Add("updated_slots", updatedSlots);
        }

        public override string CommandName 
        {
            get
            {
                return "convertProduct";
            }
        }
    }
}
