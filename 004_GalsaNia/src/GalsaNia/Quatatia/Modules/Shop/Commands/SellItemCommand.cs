/*
 * An abstract command that sells a batch of items. ExecuteCommand sums sell price times amount
 * over all items and credits that total to the balance provider resolved in the constructor.
 * AddTransferData sends one entry per item with type, id and amount under "items". The balance
 * change happens locally when the command executes.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using System;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Shop;

namespace GalsaNia.Quatatia.Modules.Shop.Commands
{
	public abstract class SellItemCommand : AbstractCommand
	{
        protected IEnumerable<ISellItem> _items;
        protected IShopItemProvider _handler;
        protected IBalanceProvider _balance;
        protected IPrice _modifiedPrice;
        protected string _buyerId;

        /// <summary>
        /// The handler may be null; SellFromSlotCommand passes null.
        /// </summary>
        public SellItemCommand(IEnumerable<ISellItem> items, IShopItemProvider handler)
        {
            _items = items;
            _handler = handler;

            // Resolved once here, so the same provider is used for every later execution.
            _balance = ServiceLocator.Instance.GetService<IBalanceProvider>();
        }

        public override string CommandName
        {
            get { return "sellItem"; }
        }

        protected override void ExecuteCommand()
        {
            uint all = 0;
            // The foreach casts each element to SellItemWrapper, so every item passed in must be
            // one or enumeration throws.
            foreach(SellItemWrapper wrapper in _items )
            {
                // Example: 3 units at sell price 20 plus 1 unit at 50 gives 110, which is then
                // cast to int for the BalanceChange.
                all += (wrapper.ShopItem.SellPrice * wrapper.Amount);
            }
            _balance.UpdateBalance(new BalanceChange((int)all, 0));
        }
        protected override void AddTransferData(Dictionary<string, object> data)
        {
            List<Dictionary<string, object>> items = new List<Dictionary<string, object>>();
            foreach (SellItemWrapper item in _items)
            {
                Dictionary<string, object> shopItem = new Dictionary<string, object>();
                shopItem.Add("shop_type", item.ShopItem.Type);
                shopItem.Add("id", item.ShopItem.Id);
                shopItem.Add("amount", item.Amount);
                items.Add(shopItem);
            }
            data.Add("items", items);
        }
    }
}
