/*
 * Accepts every dropped inventory slot and, when Action is set, sends the slot upward by Unity
 * message to the method of that name.
 */
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Modules.Inventory;

namespace GalsaNia.Quatatia.Modules.Repair.Scripts
{
	public class DropToolHandler : DropHandler<IInventorySlot>
	{
		protected override bool MayDrop (IInventorySlot slot)
		{
			return true;
		}

		protected override void InternalDrop (IInventorySlot slot)
		{
			if (Action != null) {
				base.SendMessageUpwards(Action, slot);
			}
		}
	}
}
