/*
 * Message that pairs a production slot with the inventory slot updates belonging to it. Both
 * values are set once in the constructor and cannot be changed afterwards.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Inventory;

namespace GalsaNia.Quatatia.Modules.Items.Production {
    public class ProductionFinishedMessage : MessageBase {
        public ProductionFinishedMessage(object sender, IProductionSlot updatedProductionSlot, IEnumerable<InventorySlotUpdateInfo> updatedInventorySlots) : base(sender) {
            ProductionSlot   = updatedProductionSlot;
            InventoryUpdates = updatedInventorySlots;
        }

        public IProductionSlot ProductionSlot { get; private set; }
        public IEnumerable<InventorySlotUpdateInfo> InventoryUpdates { get; private set; }
    }
}
