/*
 * Fills a tooltip for a pattern shop entry. SetData reads the item's shop extension data for the
 * title, description and price. It then works out an error text from the lock state or the
 * player's balance. Last, it hands itself to InfoDisplay as the info provider, so the display
 * reads these properties back from this view.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Items.Patterns.Scripts;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.ToolTips.Scripts;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Items.Patterns.ToolTip
{
    public class PatternShopItemToolTip : BaseToolTipView<PatternShopItemToolTipConfig>, IBasicToolTipInfoProvider
    {
        public BasicToolTipInfo InfoDisplay;

        #region IBasicToolTipInfoProvider implementation

        public string Title { get; set; }

        public string Description { get; set; }

        public string ErrorMessage { get; set; }

        public IBasePrice Price { get; set; }

        /// <summary>
        /// Patterns show no energy value, so this is a constant 0.
        /// </summary>
        public int Energy
        {
            get { return 0; }
        }

        #endregion

        public override void SetData(PatternShopItemToolTipConfig data)
        {
			// Item.Item is the wrapped item, and its IShopItem extension supplies the texts and
			// the price shown.
			IShopItem shopItem = data.Item.Item.GetExtensionData<IShopItem>();
            
            Title = shopItem.Translation;
            Description = shopItem.DescriptionTranslation;
            SetErrorMessage(data.Item);
            Price = shopItem.Price;

            // InfoDisplay.Data is assigned last, so the provider is handed over only after every
            // property it exposes is filled.
            InfoDisplay.Data = this;
        }

        private void SetErrorMessage(PatternShopItemViewModel item)
        {
            if (item.Locked)
            {
                // A locked pattern with a positive collect count gets a message naming that count;
                // for example, CollectNumToUnlock 5 passes "5" as numToUnlock. A count of zero or
                // less falls back to the generic not-known text.
                if (item.Item.GetExtensionData<VOPatternTemplate>().CollectNumToUnlock > 0)
                {
                    ErrorMessage = Loca.Get("pattern_shop_locked_special_pattern", "numToUnlock", item.Item.GetExtensionData<VOPatternTemplate> ().CollectNumToUnlock.ToString());
                } else {
                    ErrorMessage = Loca.Get("pattern_shop_locked_not_known");
                }
            }
            else
            {
                // An unlocked pattern is checked against the balance for one unit of its shop
                // price. Any result other than PaymentFailure.None picks a localization key made
                // by appending that result to the prefix.
                var paymentRequest = ServiceLocator.Instance.GetService<IBalanceProvider>().HasSufficientBalance(item.Item.GetExtensionData<IShopItem>().Price, 1);
                if (paymentRequest != PaymentFailure.None)
                {
                    ErrorMessage = Loca.Get("payment_failure_message_" + paymentRequest);
                }
            }
        }
    }
}
