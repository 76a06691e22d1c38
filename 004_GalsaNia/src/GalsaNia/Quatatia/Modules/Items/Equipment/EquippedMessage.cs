/*
 * Published with the slot that has just become equipped.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Inventory;

namespace GalsaNia.Quatatia.Modules.Items.Equipment
{
	public class EquippedMessage : MessageBase
	{
		public EquippedMessage(object sender, IInventorySlot slot) : base(sender)
		{
			Slot = slot;
		}

		public IInventorySlot Slot
		{
			get;
			private set;
		}
	}
}
