/*
 * Carries the settings for the single-slot sell popup: the slot, an optional price override, an
 * optional amount cap and the delegate run on confirm. Window mode is overlay only, and priority
 * is normal.
 */
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Modules.Inventory;

namespace GalsaNia.Quatatia.Modules.Shop.Notifications
{
	public class SellFromSlotNotificationData : INotificationData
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

		public IInventorySlot Slot
		{
			get;
			set;
		}

		public string BuyerId
		{
			get;
			set;
		}

		public IPrice BuyPrice
		{
			get;
			set;
		}

		/// <summary>
		/// When null, only the slot item's count limits the sell amount.
		/// </summary>
		public int? MaxSellAmount
		{
			get;
			set;
		}

		public WindowMode WindowMode
		{
			get { return WindowMode.ShowOverlay; }
		}

		public SellFromSlotDelegate ExcecutionCommand
		{
			get;
			set;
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
