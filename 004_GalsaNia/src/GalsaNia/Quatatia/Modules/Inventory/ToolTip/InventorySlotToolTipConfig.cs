/*
 * Carries the slot and its trigger to the tooltip system and names the "InventorySlotToolTip"
 * prefab as the one to show.
 */
using GalsaNia.Quatatia.Modules.ToolTips;

namespace GalsaNia.Quatatia.Modules.Inventory.ToolTip
{
	public class InventorySlotToolTipConfig : IToolTipConfig
	{
		public string PrefabName
		{
			get { return "InventorySlotToolTip"; }
		}
		public BaseToolTipTrigger Trigger { get; private set; }
		public IInventorySlot Slot { get; set; }

		public InventorySlotToolTipConfig(IInventorySlot slot, BaseToolTipTrigger trigger)
		{
			Slot = slot;
			Trigger = trigger;
		}
	}
}
