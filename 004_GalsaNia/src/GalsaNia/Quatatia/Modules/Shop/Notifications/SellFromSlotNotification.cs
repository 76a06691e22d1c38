/*
 * A popup for selling from one inventory slot. ProcessData reads the shop data from the slot
 * item's template and sets the unit price: the override's amount and currency, or the item's sell
 * price. It then shows the slot's count and limits the pager by that count and any sale cap.
 * RefreshTotalSellPrice scales a clone of the unit price by the pager amount. Sell closes the
 * popup and passes item, amount and slot to the delegate.
 */
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Payment;
using System;
using GalsaNia.Scripts.Components;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using GalsaNia.Quatatia.Modules.Inventory;

namespace GalsaNia.Quatatia.Modules.Shop.Notifications
{
	public class SellFromSlotNotification : AbstractNotification<SellFromSlotNotificationData>
	{
		// header
		public Text ItemName;
		public Text ItemDescription;
		public Text UserCount;
		public Image Icon;
		public PriceDisplayConfig BaseBuyPrice;

		// body
		public AmountPager AmountPager;
		public PriceDisplayConfig TotalBuyPrice;

		private IInventorySlot _slot;
		private IShopItem _item;

		private SellFromSlotDelegate _excecutionCommand;

        protected override void ProcessData(SellFromSlotNotificationData data)
		{
			_slot = data.Slot;
            // The slot must hold an item whose template has IShopItem extension data, or the lines
            // below throw.
            _item = _slot.Item.ProductTemplate.GetExtensionData<IShopItem>();
			ItemName.text = _item.Translation;
			ItemDescription.text = _item.DescriptionTranslation;
			Icon.sprite = _item.Icon;
            _excecutionCommand = data.ExcecutionCommand;
			uint price;
            // Currency comes only from the override; without one, the item's sell price is shown
            // in the default currency.
            Currency currency = Currency.Default;
			if (data.BuyPrice != null)
			{
				price = data.BuyPrice.Amount;
				currency = data.BuyPrice.Currency;
			}
			else
			{
				price = _item.SellPrice;
			}

			BaseBuyPrice.Price = new VOPrice(price, currency);
			int cnt = _slot.Item.Count;
			// The count badge and its parent are hidden when the slot count is 0 or less.
			if (cnt > 0)
			{
				UserCount.transform.parent.gameObject.SetActiveWithCheck(true);
				UserCount.text = cnt + "x";
			}
			else
			{
				UserCount.transform.parent.gameObject.SetActiveWithCheck(false);
			}

			if (data.MaxSellAmount.HasValue)
			{
                // The smaller of slot count and cap is passed: a slot of 12 with a cap of 5 passes
                // 5, and without a cap it passes 12.
                AmountPager.Init(1, Math.Min(_slot.Item.Count, data.MaxSellAmount.Value),1);
			}
			else
			{
                AmountPager.Init(1, _slot.Item.Count,1);
			}

			RefreshTotalSellPrice();
		}

		public void RefreshTotalSellPrice()
		{
            IPrice price = ((BaseBuyPrice.Price as VOPrice).Clone() as IPrice);
			// Example: a unit of 8 with the pager at 3 sets the total amount to 24.
			price.Amount = price.Amount*((uint)AmountPager.CurrentAmount);

			TotalBuyPrice.Price = price;
		}

		public void Sell()
		{
			Close();

			// The delegate is optional; without one, confirming only closes the popup.
			if (_excecutionCommand != null)
			{
				_excecutionCommand(_item, (uint)AmountPager.CurrentAmount, _slot);
			}
		}


	}
}
