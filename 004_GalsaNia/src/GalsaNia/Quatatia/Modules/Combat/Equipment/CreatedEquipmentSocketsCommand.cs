/*
 * Reports the sockets of the equipment in an inventory slot. ExecuteCommand reads the item's
 * IEquipment extension and collects the socket id values. AddTransferData sends those ids together
 * with the slot id.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Mongo;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Combat.Equipment
{
    public class CreatedEquipmentSocketsCommand : AbstractCommand
    {
        private readonly IInventorySlot _slot;
        private IEnumerable<String> _socketIds;

        public CreatedEquipmentSocketsCommand(IInventorySlot slot)
        {
            _slot = slot;
        }

        public override string CommandName
        {
            get { return "createdEquipmentSockets"; }
        }

        protected override void ExecuteCommand()
        {
            IEquipment equipment = _slot.Item.GetExtensionData<IEquipment>();
            // Select is lazy, so the ids are read from the sockets when the sequence is
            // enumerated, not at this line.
            _socketIds = equipment.Sockets.Select(s => s.Id.Value);
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("slot_id", _slot.Id);
            data.Add("socket_ids", _socketIds);
        }
    }
}
