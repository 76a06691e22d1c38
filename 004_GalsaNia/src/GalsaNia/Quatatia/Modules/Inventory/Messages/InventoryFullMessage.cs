/*
 * Bus message carrying only its sender, with no other data, for an inventory being full.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Inventory.Messages
{
	public class InventoryFullMessage : MessageBase
	{
		public InventoryFullMessage(object sender) : base(sender)
		{

		}
	}
}
