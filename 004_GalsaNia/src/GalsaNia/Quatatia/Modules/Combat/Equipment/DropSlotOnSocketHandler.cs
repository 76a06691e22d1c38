/*
 * Lets an inventory slot be dropped onto an equipment socket. When the drop is accepted, it sends
 * a SlotDroppedOnSocket message up the object hierarchy, using the configured Action name.
 */
using System.Linq;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Combat.Equipment
{
	public class DropSlotOnSocketHandler : DropHandler<IInventorySlot>
	{
		public EquipmentSocketViewModel SlotViewModel;

		protected override bool MayDrop(IInventorySlot slot)
		{
			// Accepts only a skill item dropped on an empty, unlocked socket that allows drops.
			// The socket's equipment must also share at least one type with the skill's valid
			// types; for example, equipment types {A, B} and skill types {B} pass.
			if ((slot.Item != null) && (SlotViewModel.Socket.Item == null) && (slot.Item.ProductTemplate.HasExtensionData<ICombatSkill>()) &&
			    (!SlotViewModel.Socket.Locked) && (SlotViewModel.MayDrop))
			{
				var slotTypes = SlotViewModel.Socket.Equipment.UserProduct.ProductTemplate.GetExtensionData<IEquipmentTemplate>().EquipmentTypes;
				var itemTypes = slot.Item.ProductTemplate.GetExtensionData<ICombatSkill>().ValidEquipmentTypes;

				if (slotTypes.Any(slotType => itemTypes.Contains(slotType)))
				{
					return true;
				}
			}
			return false;
		}

		protected override void InternalDrop(IInventorySlot droppedObject)
		{
			if ((Action != null) && (SlotViewModel != null))
			{
				gameObject.SendMessageUpwards(Action, new SlotDroppedOnSocket
				{
					SlotFrom = droppedObject,
					Socket = SlotViewModel.Socket
				});
			}
		}
	}
}
