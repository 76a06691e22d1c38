using System.Collections.Generic;
using System.Linq;

using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Modules.Shop.Commands;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Trader.Commands
{
    /// <summary>
    /// Command to sell a Trader-Item from inventory.
    /// This command also updates the trader item and the balance.
    /// </summary>
    public class SellItemToTraderCommand : SellFromSlotCommand
    {
        /// <summary>
        /// The same items are passed to the base as SellFromSlotItem, so each entry must be a
        /// SellTraderItem.
        /// </summary>
        private IEnumerable<SellTraderItem> _sellItems;
        private ITraderManager _trader;
        public SellItemToTraderCommand(IEnumerable<SellTraderItem> sellItems)
            : base(sellItems.Cast<SellFromSlotItem>())
        {
            _sellItems = sellItems;
            _trader = ServiceLocator.Instance.GetService<ITraderManager>();
        }

        public override string CommandName
        {
            get
            {
                return "sellItemToTrader";
            }
        }

        protected override void ExecuteCommand()
        {
            foreach (var sellItem in _sellItems)
            {
                var price = sellItem.TraderItem.Price;

                // Each currency maps to the opposite variable, and BalanceChange gets premiumToAdd
                // first. For example, a Default price of 10 with Amount 3 gives premiumToAdd 10, and
                // the first argument is 30.
                uint creditsToAdd = price.Currency == Currency.Premium ? price.Amount : 0;
                uint premiumToAdd = price.Currency == Currency.Default ? price.Amount : 0;
                _balance.UpdateBalance(new BalanceChange(
                    (int)(premiumToAdd * sellItem.Amount),
                    (int)(creditsToAdd * sellItem.Amount)));

                _inventory.RemoveFromSlot(sellItem.InventorySlot, (int)sellItem.Amount);

                // The trader's stock for this product drops by the amount sold.
                _trader.UpdateItem(sellItem.TraderItem.ProductId, -(int)sellItem.Amount, TraderAction.Trade);
            }
        }
    }
}
