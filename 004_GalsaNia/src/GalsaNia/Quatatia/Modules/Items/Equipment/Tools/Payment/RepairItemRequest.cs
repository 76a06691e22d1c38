/*
 * Paid repair request. After the payment base step runs, it restores the item's durability to its
 * template maximum and announces the repair. It then animates the item's sprite from the repair
 * slot to its inventory slot and plays the repair sound. The slot instance id is added to the base
 * transfer data under the repairItem command name.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Interfaces;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools.Commands;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools.Messages;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Items.Equipment.Tools.Payment
{
	public class RepairItemRequest : BasePaymentRequest<RepairItemRequest>
	{

		IRepearable _item;
		IInventorySlot _slot;
		RepairSlotViewModel _repairSlot;

		public RepairItemRequest (IRepearable item, IInventorySlot slot, IBasePrice modifiedPrice, RepairSlotViewModel repairSlot) : base (modifiedPrice, 1)
		{
			this._item = item;
			_slot = slot;
			_repairSlot = repairSlot;
		}

		protected override void ExecuteCommand ()
		{
			base.ExecuteCommand ();

			// Durability is set straight to the template maximum, whatever the current value was;
			// for example, 3 of 12 becomes 12.
			_item.Durability = _slot.Item.ProductTemplate.GetExtensionData<IRepearableTemplate>().Durability;

			// RepairWindow listens for this message and republishes it as an
			// InventorySlotChangedMessage for the same slot.
			_messageBus.Publish(new RepairItemMessage(this, _slot));

			MoveSpriteVisualEffect moveEffect = new MoveSpriteVisualEffect(_productManager.GetTemplate(_slot.Item.ProductId).GetProductImageSprite(), _repairSlot.transform.position, InventoryWidget.Instance.GetSlotPosition(_slot), EffectLayer.Overlay, "DroppedResourceEffect");
			_messageBus.Publish(new EffectMessage(this, moveEffect));

			ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("repair");
		}


		protected override void AddTransferData (Dictionary<string, object> data)
		{
			base.AddTransferData (data);
			data.Add ("slot_instance_id", _slot.Id);
		}

		public override string CommandName
		{
			get{ return "repairItem";}
		}

	}
}
