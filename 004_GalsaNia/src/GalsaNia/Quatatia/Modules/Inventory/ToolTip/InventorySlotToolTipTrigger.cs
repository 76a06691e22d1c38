/*
 * Shows an InventorySlotToolTip for the slot of its bound view model at the requested position.
 */
using UnityEngine;
using GalsaNia.Quatatia.Modules.ToolTips;

namespace GalsaNia.Quatatia.Modules.Inventory.ToolTip
{
	public class InventorySlotToolTipTrigger : BaseToolTipTrigger
	{
		public InventorySlotViewModel Slot;

		protected override bool MayTrigger()
		{
			// The && binds tighter than ||, so a locked slot triggers even without a visible item.
			// An empty or hidden slot that is unlocked does not.
			return Slot.Slot != null && (Slot.Slot.Item != null && !Slot.Slot.Hidden || Slot.Slot.Locked);
		}

		protected override void CreateToolTip(Vector2 position)
		{
			ToolTipManager.Instance.ShowToolTip(new InventorySlotToolTipConfig(Slot.Slot, this), position);
		}
	}
}
