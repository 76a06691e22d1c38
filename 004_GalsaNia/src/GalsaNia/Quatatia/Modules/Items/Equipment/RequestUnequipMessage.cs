/*
 * Asks listeners to accept unequipping Slot. SlotToEquip is the optional slot to equip afterwards.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Inventory;

namespace GalsaNia.Quatatia.Modules.Items.Equipment
{
	public class RequestUnequipMessage : MessageBase
	{
		public RequestUnequipMessage(object sender, IInventorySlot slot, IInventorySlot slotToEquip = null) : base(sender)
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
