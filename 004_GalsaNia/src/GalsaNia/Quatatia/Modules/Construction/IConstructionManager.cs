/*
 * Declares building from an inventory slot, a plan and a Cell, and finding a plan by object id.
 */
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Core.Game;

namespace GalsaNia.Quatatia.Modules.Construction
{
	public interface IConstructionManager
	{
        void ConstructFromInventory(IInventorySlot inventorySlot, IConstructionPlan plan, Cell cell);
        IConstructionPlan GetPlanForObject(string objectId);
	}
}
