/*
 * Plain holder that wraps one inventory slot reference in a public field.
 */
namespace GalsaNia.Quatatia.Modules.Inventory
{
	public class InventorySlotData
	{
		public IInventorySlot Slot;

        public InventorySlotData(IInventorySlot slot)
		{
		    Slot = slot;
		}
	}
}
