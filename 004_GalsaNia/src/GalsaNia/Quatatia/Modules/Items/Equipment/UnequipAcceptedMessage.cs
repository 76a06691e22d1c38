/*
 * Answers an unequip request. It names the slot to unequip and the optional slot to equip next.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Inventory;

namespace GalsaNia.Quatatia.Modules.Items.Equipment
{
	public class UnequipAcceptedMessage : MessageBase
	{
		public UnequipAcceptedMessage(object sender, IInventorySlot slot, IInventorySlot slotToEquip = null) : base(sender)
		{
			Slot = slot;
			SlotToEquip = slotToEquip;
		}

		public IInventorySlot Slot
		{
			get;
			private set;
		}

		public IInventorySlot SlotToEquip
		{
			get;
			private set;
		}
	}
}
