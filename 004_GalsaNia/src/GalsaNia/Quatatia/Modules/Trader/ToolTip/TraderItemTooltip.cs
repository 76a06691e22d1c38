/*
 * Fills a trader row's tooltip with a title, description, price, energy gain and combined error
 * text, then hands itself to InfoDisplay as the data. The title, description and price come from
 * the product template's shop-item extension data. If that data is missing, a warning showing the
 * template id is used instead. Errors accumulate through AppendErrorString, one paragraph per
 * problem. They cover insufficient balance for a single unit, sold-out offers, and trades with no
 * remaining demand or nothing matching in the inventory.
 */
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.ToolTips.Scripts;
using GalsaNia.Quatatia.Modules.Trader.Scripts;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Services;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Trader.ToolTip {
    public class TraderItemTooltip : BaseToolTipView<TraderItemToolTipConfig>, IBasicToolTipInfoProvider {
        public string Title { get; set; }
        public string Description { get; set; }
        public string ErrorMessage { get; set; }
        public IBasePrice Price { get; set; }
        public int Energy { get; set; }

        public BasicToolTipInfo InfoDisplay;

        public override void SetData(TraderItemToolTipConfig data) {
            var shopItem = data.Item.Item.ProductTemplate.GetExtensionData<IShopItem>();
            if (shopItem != null) {
                Title = shopItem.Translation;
                Description = shopItem.DescriptionTranslation;
                SetErrorMessage(data.Item);
                Price = data.Item.Item.Price;
            } else {
                Title = "Warning";
                // Description and Price are not reset on this path, so they keep whatever an
                // earlier SetData call assigned.
                ErrorMessage = "You should not see this...somehow a wrong item sneaked into the traderoffers:" + (string)data.Item.Item.ProductTemplate.Id;
            }

            SetEnergy(data.Item.Item.ProductTemplate);

            // This is assigned after every property is filled, since the display receives this
            // object itself as its data.
            InfoDisplay.Data = this;
        }

        private void SetEnergy(Quatatia.Modules.Items.Products.IProductTemplate product) {
            if (product.HasExtensionData<Items.Consumables.IConsumable>()) {
                var consumable = product.GetExtensionData<Items.Consumables.IConsumable>();
                // Only the first AddEnergyAction among the effects counts. The cast cannot fail
                // because the predicate matches only that type, and it yields null when there is
                // none.
                var addenergy = (AddEnergyAction)consumable.Effects.FirstOrDefault(e => e is AddEnergyAction);
                
                if (addenergy != null) {
                    Energy = addenergy.EnergyGain;
                } else {
                    Energy = 0;
                }
            } else {
                Energy = 0;
            }
        }

        private void SetErrorMessage(TraderItemViewModel vm) {
            // The message is cleared first so errors from a previously shown item do not carry
            // over.
            ErrorMessage = null;

            // Balance is tested for one unit at the row's price. A non-None failure's name is
            // appended to the "payment_failure_message_" key prefix.
            var fail = ServiceLocator.Instance.GetService<IBalanceProvider>()
                .HasSufficientBalance(vm.Item.Price, 1);

            if (fail != PaymentFailure.None) {
                AppendErrorString(Loca.Get("payment_failure_message_" + fail));
            }

            if (vm.Item is VOTraderOffer) {
                if (vm.Item.Amount == 0) {
                    AppendErrorString(Loca.Get("trader_item_offer_failure_sold_out"));
                }
            } else if (vm.Item is VOTraderTrade) {
                if (vm.Item.Amount == 0) {
                    AppendErrorString(Loca.Get("trader_item_trade_failure_no_more_demand"));
                } else {
                    if (ServiceLocator.Instance.GetService<IInventoryManager>().GetProductCount(vm.Item.ProductId) <= 0) {
                        AppendErrorString(Loca.Get("trader_item_trade_failure_nothing_to_trade"));
                    }
                }
            }
        }

        /// <summary>
        /// Errors are joined by a blank line, so "A" followed by "B" becomes "A\n\nB".
        /// </summary>
        private void AppendErrorString(string s) {
            if (ErrorMessage == null) {
                ErrorMessage = s;
            } else {
                ErrorMessage = ErrorMessage + "\n\n" + s;
            }
        }
    }
}
