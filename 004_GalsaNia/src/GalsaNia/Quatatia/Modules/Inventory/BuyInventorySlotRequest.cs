/*
 * Payment request that buys one inventory slot under the command name buyNextInventorySlot. Once
 * the base payment logic has executed, the slot is unlocked and an InventorySlotBoughtMessage is
 * published. The slot's id is added to the transfer data next to the base entries.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;

namespace GalsaNia.Quatatia.Modules.Inventory
{
    public class BuyInventorySlotRequest : BasePaymentRequest<BuyInventorySlotRequest>
    {
        private IInventorySlot _slot;
        private IInventory _inventory;

        public BuyInventorySlotRequest(IInventorySlot slot, IInventory inventory, IBasePrice price) : base(price, 1u)
        {
            _slot = slot;
            _inventory = inventory;
        }

        protected override void ExecuteCommand()
        {
            // The base step runs first, so the slot is unlocked only after it completes without
            // throwing.
            base.ExecuteCommand();
            _slot.Locked = false;
            _messageBus.Publish(new InventorySlotBoughtMessage(this));
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            data.Add("slot_id", _slot.Id);
        }

        public override string CommandName
        {
            get { return "buyNextInventorySlot"; }
        }
    }
}
