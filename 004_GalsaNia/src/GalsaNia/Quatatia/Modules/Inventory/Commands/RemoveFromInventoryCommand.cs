/*
 * Command removeFromInventorySlot whose inventory change happens during validation; execution
 * itself does nothing, and the transfer data reports slot, product and amount.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;

namespace GalsaNia.Quatatia.Modules.Inventory.Commands
{
    /**
    * This command removes the given amount of the product in the given slot from the player's inventory.
     **/
    public class RemoveFromInventoryCommand : AbstractCommand
    {

        private IInventorySlot _slot;
        private IInventoryManager _inventoryManager;
        private int _amount;

        private string _productId;
        

        public RemoveFromInventoryCommand(IInventorySlot slot, IInventoryManager inventoryManager, int amount) : base()
        {
            _slot = slot;
            _inventoryManager = inventoryManager;
            _amount = amount;
            // The slot must hold an item at construction; its product id is kept here so the
            // transfer data still has it if the removal empties the slot.
            _productId = _slot.Item.ProductId;
        }
        

        public override string CommandName
        {
            get { return "removeFromInventorySlot"; }
        }

                
        protected override void ValidateExecution()
        {
            // ExecutionValidated is reached only when RemoveFromSlot reports success; a failed
            // removal leaves the command unvalidated.
            if (_inventoryManager.RemoveFromSlot(_slot, _amount))
            {
                ExecutionValidated();
            }
        }

        protected override void ExecuteCommand()
        {
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("slot_id", _slot.Id);
            data.Add("product_id", _productId);
            data.Add("amount", _amount);
        }
    }
}
