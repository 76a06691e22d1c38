/*
 * Bus message naming the slot whose item was combined; InventoryWidget finds that slot's view and
 * plays the combination effect there.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Inventory
{
	public class InventorySlotItemCombinedMessage : MessageBase
	{
		public InventorySlotItemCombinedMessage(object sender, IInventorySlot slot) : base(sender)
		{
			this.Slot = slot;
		}

		public IInventorySlot Slot { get; private set; }
	}
}
