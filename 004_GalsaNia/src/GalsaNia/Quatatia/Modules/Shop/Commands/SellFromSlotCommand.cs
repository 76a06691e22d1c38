/*
 * Sells items taken from specific inventory slots. The wrappers are passed to SellItemCommand as
 * sell items with no item provider. Executing credits the balance through the base first, then
 * removes each sold amount from its slot. The transfer payload is built here in full and adds the
 * slot id to each entry.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Inventory;
using System.Linq;
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Modules.Shop.Commands
{
	public class SellFromSlotCommand : SellItemCommand
	{

        protected IInventoryManager _inventory;

        /// <summary>
        /// Cast is deferred, so the sequence is walked again each time _items is enumerated.
        /// </summary>
        public SellFromSlotCommand (IEnumerable<SellFromSlotItem> items) : base(items.Cast<ISellItem>(), null)
        {
            _inventory = ServiceLocator.Instance.GetService<IInventoryManager>();
        }

        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();
            foreach (SellFromSlotItem wrapper in _items)
            {
                // The uint amount is cast to int for the inventory call.
                _inventory.RemoveFromSlot(wrapper.InventorySlot,(int)wrapper.Amount);
            }
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            // base.AddTransferData is not called; this list replaces it and adds slot_id to each
            // entry.
            List<Dictionary<string, object>> items = new List<Dictionary<string, object>>();
            foreach (SellFromSlotItem item in _items)
            {
                Dictionary<string, object> shopItem = new Dictionary<string, object>();
                shopItem.Add("shop_type", item.ShopItem.Type);
                shopItem.Add("id", item.ShopItem.Id);
                shopItem.Add("amount", item.Amount);
                shopItem.Add("slot_id", item.InventorySlot.Id);
                items.Add(shopItem);
            }
            data.Add("items", items);
        }
	}
}
