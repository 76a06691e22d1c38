/*
 * Command updateWarehouseSlots that changes no local state and only transfers the ids of the given
 * warehouse slots.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.ValueObjects;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Inventory.Commands
{
    public class UpdateWarehouseSlotsCommand : AbstractCommand
    {
        private List<VOInventorySlot> _slots;

        public UpdateWarehouseSlotsCommand(List<VOInventorySlot> slots) : base()
        {
            _slots = slots;
        }

        public override string CommandName
        {
            get { return "updateWarehouseSlots"; }
        }

        protected override void ExecuteCommand()
        {
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            // Select is lazy, so the stored sequence reads the slot list when it is enumerated,
            // not when this line runs; changes made to the list before then appear in the ids.
            data.Add("slot_ids", _slots.Select(s => s.Id.Value));
        }
    }
}
