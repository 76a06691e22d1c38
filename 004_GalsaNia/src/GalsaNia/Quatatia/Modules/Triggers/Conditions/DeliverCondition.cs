/*
 * Condition that, on cleanup, removes its target amount of a product from the inventory and
 * reports which slots changed. CleanUp walks the product's slots in the order returned, taking
 * from each until Target units are gone. AddParams then adds those slot updates for the backend,
 * so GetParams must come after CleanUp, because _slotUpdateData is null before it.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class DeliverCondition : HaveProductCondition
	{
		List<InventorySlotUpdateData> _slotUpdateData;

		public DeliverCondition()
		{
		}
		
		public override void CleanUp ()
		{
			base.CleanUp ();
			
			IEnumerable<IInventorySlot> slots = _inventory.GetSlotsForProduct (ProductId, true);
			_slotUpdateData = new List<InventorySlotUpdateData>();
			int amountTaken = Target;
			foreach (IInventorySlot slot in slots) {
				// Example: with Target 5 and slots holding 3 and 4, the loop takes 3, then 2, and
				// stops when amountTaken reaches 0.
				int amountToDecrease = Math.Min(slot.Item.Count, amountTaken);
				_slotUpdateData.Add( new InventorySlotUpdateData(){
					SlotId = slot.Id,
					Amount = amountToDecrease,
					ProductId = slot.Item.ProductId
				} );
				_inventory.RemoveFromSlot (slot, amountToDecrease);
				amountTaken -= amountToDecrease;
				if(amountTaken == 0)
					break;
			}
		}

		protected override void AddParams(Dictionary<string, object> backendParams)
		{
			base.AddParams (backendParams);
			backendParams.Add ("updated_slots",_slotUpdateData);
		}


		public override string GetTaskText()
		{
			return Loca.Get ("task_deliver_product_text", "productName", ProductUtils.GetTranslation (ProductId));
		}
	}
}
