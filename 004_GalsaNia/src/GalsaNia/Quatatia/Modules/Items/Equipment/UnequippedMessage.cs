/*
 * EquipmentManager sets Slot to the replacement being equipped, which may be null, and PrevSlot to
 * the slot just unequipped.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Inventory;

namespace GalsaNia.Quatatia.Modules.Items.Equipment
{
	public class UnequippedMessage : MessageBase
	{
		public UnequippedMessage(object sender, IInventorySlot slot, IInventorySlot prevSlot) : base(sender)
		{
			Slot = slot;
			PrevSlot = prevSlot;
		}

		public IInventorySlot Slot
		{
			get;
			private set;
		}

		public IInventorySlot PrevSlot
		{
			get;
			private set;
		}
	}
}
