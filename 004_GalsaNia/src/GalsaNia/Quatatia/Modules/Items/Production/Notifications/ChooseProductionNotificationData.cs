/*
 * Input for ChooseProductionNotification: the slot, the conversion to run and MaxProduction. The
 * popup uses MaxProduction as the pager's upper bound and to enable buying. The window always
 * shows the overlay and the balance together, at normal priority.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Scripts.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Items.Production.Notifications
{
	public class ChooseProductionNotificationData : INotificationData
	{
		public string Title { get; set; }

		public string Content { get; set; }

		public IProductionSlot ProductionSlot { get; set; }

		public IProductConversion ProductConversion { get; set; }

		public int MaxProduction { get; set; }

		public WindowMode WindowMode
		{
			get { return WindowMode.ShowOverlay | WindowMode.ShowBalance; }
		}

		public PopupPriority Priority
		{
			get { return PopupPriority.PRIORITY_NORMAL; }
		}

		public PopupFlag PopupFlags { get; set; }
	}
}
