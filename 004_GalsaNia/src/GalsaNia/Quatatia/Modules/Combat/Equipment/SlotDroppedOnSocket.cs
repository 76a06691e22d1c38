/*
 * Message payload for an inventory slot dropped on an equipment socket, carrying both the source
 * slot and the target socket.
 */
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Combat.Equipment
{
	public class SlotDroppedOnSocket
	{
		public IInventorySlot SlotFrom { get; set; }

		public IEquipmentSocket Socket { get; set; }
	}
}
