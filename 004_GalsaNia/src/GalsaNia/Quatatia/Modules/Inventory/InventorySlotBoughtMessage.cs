/*
 * Bus message carrying only its sender, with no other data, for an inventory slot being bought.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Inventory
{
	public class InventorySlotBoughtMessage : MessageBase
	{		
		public InventorySlotBoughtMessage (object sender) : base (sender)
		{
		}
	}
}
