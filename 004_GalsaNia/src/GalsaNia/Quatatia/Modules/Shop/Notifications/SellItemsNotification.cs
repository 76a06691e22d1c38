/*
 * A popup confirming a sale of several items. ProcessData stores the list and the delegate, then
 * shows a total of sell price times amount summed over the items in a new VOPrice. Sell closes the
 * popup and passes the same list to the delegate if one is set.
 */
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Scripts.Components;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Shop.Notifications
{
	public class SellItemsNotification : AbstractNotification<SellItemsNotificationData>
	{
		// header
		public Text UserCount;
		public Image Icon;
		public PriceDisplayConfig TotalBuyPrice;

		private List<SellFromSlotItem> _sellItems;

		private SellItemsDelegate _excecutionCommand;

        protected override void ProcessData(SellItemsNotificationData data)
		{
			_sellItems = data.SellItems;
            _excecutionCommand = data.ExcecutionCommand;
			RefreshTotalSellPrice();
		}

		public void RefreshTotalSellPrice()
		{
			IPrice price = new VOPrice();

			foreach (var item in _sellItems)
			{
				// The list must be non-null. For example, items at 10×3 and 5×2 give a total of
				// 40.
				price.Amount += (item.ShopItem.SellPrice * item.Amount);
			}

			TotalBuyPrice.Price = price;
		}

		public void Sell()
		{
			Close();

			if (_excecutionCommand != null)
			{
				_excecutionCommand(_sellItems);
			}
		}
	}
}
