/*
 * Collects the slot ids of the sub-inventory inside the item in one inventory slot and sends them
 * with that slot's id as the command's transfer data.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Inventory
{
    public class CreatedSubInventoryCommand : AbstractCommand
    {
        private IInventorySlot _slot;

        private IEnumerable<string> _subSlotIds;

        public CreatedSubInventoryCommand(IInventorySlot slot)
        {
            _slot = slot;
        }

        public override string CommandName => "createdSubInventory";

        protected override void ExecuteCommand()
        {
            var simpleSubInventory = _slot.Item.GetExtensionData<SubInventoryProductData>();

            // Select is deferred, so the slot ids are read when the data is enumerated.
            // AddTransferData relies on ExecuteCommand having set this first; otherwise it adds
            // null.
            _subSlotIds = simpleSubInventory.SubInventory.Slots.Select(s => s.Id.Value);
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("slot_id", _slot.Id);
            data.Add("slot_ids", _subSlotIds);
        }
    }

}
