/*
 * Command that moves one unit of a skill product from an inventory slot into an equipment socket,
 * sending the ids of the skill slot, equipment slot and socket under the name socketEquipment.
 */
using GalsaNia.Quatatia.Modules.Commands;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Inventory;

namespace GalsaNia.Quatatia.Modules.Combat.Equipment {
    public class SocketEquipmentCommand : AbstractCommand {
        private IEquipmentSocket _socket;
        private IInventorySlot _skillSlot;
        private IInventorySlot _equipmentSlot;
        private IInventoryManager _inventoryManager;

        public SocketEquipmentCommand(IInventoryManager inventoryManager,IInventorySlot skillSlot, IInventorySlot equipmentSlot, IEquipmentSocket socket) {
            _inventoryManager = inventoryManager;
            _equipmentSlot = equipmentSlot;
            _skillSlot = skillSlot;
            _socket = socket;
        }
        public override string CommandName {
            get {
                return "socketEquipment";
            }
        }

        protected override void AddTransferData(Dictionary<string, object> data) {
            data.Add("slot_from_id", _skillSlot.Id);
            data.Add("slot_to_id", _equipmentSlot.Id);
            data.Add("socket_id", _socket.Id);
        }

        protected override void ExecuteCommand() {
            // A new user product with the skill's product id and a count of 1 goes into the
            // socket, then one unit leaves the source slot; e.g. a stack of 3 leaves 2 behind.
            var item = _productManager.CreateUserProduct(_skillSlot.Item.ProductId);
            item.Count = 1;
            _socket.Item = item;
            _inventoryManager.RemoveFromSlot(_skillSlot, 1);
        }
    }
}
