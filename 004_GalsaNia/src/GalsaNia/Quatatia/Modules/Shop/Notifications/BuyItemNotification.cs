/*
 * A popup for buying a shop item. ProcessData fills the header from the item and picks the unit
 * price: the override if one is given, else the item's listed price. It also stores the seller and
 * the callback, sets up the amount pager, and shows the first total. RefreshTotalBuyPrice
 * multiplies the unit price by the pager amount. Buy closes the popup and hands the purchase to
 * the shop manager.
 */
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Scripts.Components;

namespace GalsaNia.Quatatia.Modules.Shop.Notifications
{
	public class BuyItemNotification : AbstractNotification<BuyItemNotificationData>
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

		private IShopItem _item;
		private string _seller;

		private System.Action<AbstractCommand> _buyItemCallback;
		

        protected override void ProcessData(BuyItemNotificationData data)
		{
			_item = data.Item;
			_seller = data.SellerId;
			ItemName.text = _item.Translation;
			ItemDescription.text = _item.DescriptionTranslation;
			Icon.sprite = _item.Icon;

			if (data.BasicPrice != null)
			{
				BaseBuyPrice.Price = data.BasicPrice;
			}
			else
			{
				BaseBuyPrice.Price = _item.Price;
			}

            _buyItemCallback = data.BuyCommandAddedCallback;
			
			AmountPager.Init(1, data.MaxBuyAmount, 1);
			RefreshTotalBuyPrice();
		}

        public void RefreshTotalBuyPrice()
        {
			VOPrice basePrice = BaseBuyPrice.Price as VOPrice;
			// The unit price must be a VOPrice, or the as-cast yields null and this line throws.
			// For example, a unit of 25 with the pager at 4 gives a total of 100 in the same
			// currency.
			TotalBuyPrice.Price = new VOPrice((uint)(basePrice.Amount * AmountPager.CurrentAmount), basePrice.Currency);
		}

		public void Buy()
		{
			Close();
            // The unit price, not the total, is passed; the shop manager receives the amount
            // separately.
            _serviceLocator.GetService<IShopManager>().BuyItem(_item,(uint)AmountPager.CurrentAmount, _seller, (BaseBuyPrice.Price as IPrice) ,_buyItemCallback);

		}


	}
}
