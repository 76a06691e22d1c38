/*
 * Command equipToInventorySlot that fills a slot with a new user product built from the given
 * item's template and sets its count to the requested amount.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Items;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Modules.Inventory
{
    public class EquipToSlotCommand : AbstractCommand
    {
        protected IInventorySlot _slot;
        protected IUserProduct _item;
        private int _amount;

        public EquipToSlotCommand(IUserProduct item, IInventorySlot slot, int amount) : base()
        {
            _item = item;
            _slot = slot;
            _amount = amount;
        }
        
        
        protected override void ExecuteCommand()
        {
            // A fresh product is created instead of placing _item, so the given item is not
            // changed here. An item with count 10 equipped with amount 3 leaves a new product of
            // count 3 in the slot.
            var newUserProduct = _productManager.CreateUserProduct(_item.ProductTemplate.Id);
            _slot.Item = newUserProduct;

            newUserProduct.Count = _amount;
        }
        
        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("product_id", _item.ProductId);
            data.Add("slot_id", _slot.Id);
        }

        public override string CommandName
        {
            get { return "equipToInventorySlot"; }
        }
    }
}
