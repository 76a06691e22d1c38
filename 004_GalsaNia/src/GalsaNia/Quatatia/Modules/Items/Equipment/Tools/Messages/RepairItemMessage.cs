/*
 * Carries the inventory slot of a repair; RepairItemRequest publishes it after restoring
 * durability.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Inventory;

namespace GalsaNia.Quatatia.Modules.Items.Equipment.Tools.Messages
{
	public class RepairItemMessage : MessageBase
	{
		public IInventorySlot Slot { get; set; }

		public RepairItemMessage (object sender, IInventorySlot slot) : base (sender)
		{
			this.Slot = slot;
		}
	}
}
