/*
 * Bus message naming one changed slot; each InventorySlotViewModel refreshes if the slot is its
 * own or sits in its sub-inventory.
 */
using GalsaNia.Core.Messages;
namespace GalsaNia.Quatatia.Modules.Inventory
{
	public class InventorySlotChangedMessage : MessageBase
	{
		public InventorySlotChangedMessage(object sender, IInventorySlot slot) : base(sender)
		{
			this.Slot = slot;
		}

		public IInventorySlot Slot { get; private set; }
	}
}
