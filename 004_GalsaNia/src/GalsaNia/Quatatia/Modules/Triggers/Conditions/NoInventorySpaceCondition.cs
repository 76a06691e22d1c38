/*
 * Condition whose progress goes up by one each time an InventoryFullNotification popup closes.
 * CalcProgress itself always reports 0.
 */
using System;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Inventory.Notifications;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class NoInventorySpaceCondition : VOCondition
	{
		public NoInventorySpaceCondition()
		{

		}

		protected override int CalcProgress()
		{
			return 0;
		}

		protected override void Init()
		{
			Subscribe(_bus.Subscribe<PopupClosedMessage>(OnPopupClosed));
		}

		void OnPopupClosed(PopupClosedMessage obj)
		{
			if(obj.PopupType == typeof(InventoryFullNotification))
			{
				Progress++;
			}
		}
	}
}
