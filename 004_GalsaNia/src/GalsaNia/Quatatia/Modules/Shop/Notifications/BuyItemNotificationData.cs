/*
 * Carries the settings for the buy popup: the item, the maximum amount, the seller, an optional
 * price override and the callback forwarded to the shop manager. Window mode is fixed to overlay
 * plus balance display, and priority is fixed to normal.
 */
using System;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Modules.Commands;

namespace GalsaNia.Quatatia.Modules.Shop.Notifications
{
	public class BuyItemNotificationData : INotificationData
	{
		public string Title
		{
			get;
			set;
		}

		public string Content
		{
			get;
			set;
		}

		public IShopItem Item
		{
			get;
			set;
		}

		public int MaxBuyAmount
		{
			get;
			set;
		}

		public string SellerId
		{
			get;
			set;
		}

		/// <summary>
		/// When this is null, the popup uses the item's own listed price.
		/// </summary>
		public IPrice BasicPrice
		{
			get;
			set;
		}

		public WindowMode WindowMode
		{
			get { return WindowMode.ShowOverlay | WindowMode.ShowBalance; }
		}

		public Action<AbstractCommand> BuyCommandAddedCallback
		{
			get; set;
		}

		public PopupPriority Priority
		{
			get { return PopupPriority.PRIORITY_NORMAL; }
		}

		public PopupFlag PopupFlags
		{
			get; set;
		}
	}
	
}
