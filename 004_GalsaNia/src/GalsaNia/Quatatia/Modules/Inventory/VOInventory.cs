/*
 * Holds the slot array that is deserialized from the "slots" JSON field and keeps each slot's
 * Inventory reference pointing back at its owner.
 */
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Inventory
{
	public class VOInventory : IInventory
	{
		private VOInventorySlot[] _slots;

		IInventorySlot[] IInventory.Slots
		{
			get { return _slots; }
		}

		[JsonProperty("slots")]
		public VOInventorySlot[] Slots
		{
			get
			{
				return _slots;
			}
			set
			{
				// Old slots are detached before new ones are attached. Reassigning the array
				// therefore leaves no slot referring to an inventory that no longer holds it.
				if(_slots != null)
				{
					foreach(VOInventorySlot slot in _slots)
					{
						slot.Inventory = null;
					}
				}
				_slots = value;
				if(_slots != null)
				{
					foreach(VOInventorySlot slot in _slots)
					{
						slot.Inventory = this;
					}
				}
			}
		}
	}
}
