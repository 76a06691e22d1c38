/*
 * Bus message that carries the inventory whose contents changed; InventoryWidget reloads its slot
 * list when it receives one.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Inventory
{
	public class InventoryChangedMessage : MessageBase
	{
		public InventoryChangedMessage(object sender, IInventory inventory) : base(sender) {
			this.Inventory = inventory;
		}

		public IInventory Inventory { get; private set; }	
	}
}
