/*
 * Carries the settings for the multi-item sell popup: the slot items to sell and the delegate
 * invoked with that list on confirm. Window mode is overlay only, and priority is normal.
 */
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Modules.Inventory;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Shop.Notifications
{
	public class SellItemsNotificationData : INotificationData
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

		public List<SellFromSlotItem> SellItems
		{
			get;
			set;
		}

		public WindowMode WindowMode
		{
			get { return WindowMode.ShowOverlay; }
		}

		public SellItemsDelegate ExcecutionCommand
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
