/*
 * Tracks the one equipped inventory slot and the one equipped before it. With nothing equipped, a
 * slot is equipped directly. Otherwise a RequestUnequipMessage goes out on the bus, and the swap
 * only happens once an UnequipAcceptedMessage comes back to UnequipSlot. A lock message can block
 * equipping and unequip requests, and a park switch clears the lock and unequips.
 */
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Park.Messages;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Items.Equipment
{
	public class EquipmentManager : InitializableService, IEquipmentManager, IProductTemplateExtender
	{
		private readonly IProductManager _products;
		private IInventoryManager _inventoryManager;

		private IInventorySlot _equippedSlot;
		private IInventorySlot _prevEquippedSlot;

		/// <summary>
		/// Set by SetEquipmentLockMessage and cleared on a park switch. While true, EquipSlot and
		/// RequestUnequipSlot do nothing.
		/// </summary>
		private bool _equippingLocked = false;

		public EquipmentManager(IProductManager products, IMessageBus bus, IInventoryManager inventoryManager) : base(bus)
		{
			_products = products;
			_inventoryManager = inventoryManager;
			PreventEquipment = false;
			_products.RegisterProductInfoHandler(this);
		}


		public bool PreventEquipment
		{
			get;
			set;
		}

		public IInventorySlot EquippedSlot
		{
			get { return _equippedSlot; }
		}

		public IInventorySlot PreviouslyEquippedSlot
		{
			get { return _prevEquippedSlot; }
		}


		protected override void InitializeSelf()
		{
			base.IsInitializedSelf = true;
			// These subscriptions exist only after initialization. Before that, accepted unequips,
			// park switches and lock messages are not handled.
			_bus.Subscribe<UnequipAcceptedMessage>(OnUnequipAccepted);
			_bus.Subscribe<ParkSwitchingMessage>(OnParkSwitching);
			_bus.Subscribe<SetEquipmentLockMessage>(OnSetEquipmentLock);
		}

		protected override void DeInitializeSelf()
		{
			// Only the tracked slots are cleared here. The slots' own Equipped flags are left as
			// they are.
			_equippedSlot = null;
			_prevEquippedSlot = null;
		}

		public void EquipProductIfPossible(string productId)
		{
			IInventorySlot slot = _inventoryManager.GetSlotForProduct(productId);
			if (slot != null)
			{
				EquipSlot(slot);
			}
		}

		public void EquipSlot(IInventorySlot slot)
		{
			if (_equippingLocked)
			{
				return;
			}

			if(PreventEquipment)
			{
				return;
			}

			// While a slot is equipped, the new slot travels as slotToEquip in an unequip request.
			// It is equipped later in UnequipSlot.
			if (_equippedSlot != null)
			{
				RequestUnequipSlot(_equippedSlot, slot);
			}
			else if (_equippedSlot != slot)
			{
				_equippedSlot = slot;
				_equippedSlot.Equipped = true;
				_bus.Publish(new EquippedMessage(this, _equippedSlot));
			}
		}

		private void UnequipSlot(IInventorySlot slot, IInventorySlot slotToEquip = null)
		{
			// Only the currently equipped slot is unequipped. UnequippedMessage carries the
			// replacement and the old slot, and it is published before the replacement's
			// EquippedMessage.
			if (_equippedSlot != null && _equippedSlot == slot)
			{
				_prevEquippedSlot = slot;
				_equippedSlot.Equipped = false;
				_equippedSlot = null;
				_bus.Publish(new UnequippedMessage(this, slotToEquip, _prevEquippedSlot));

				if (slotToEquip != null)
				{
					_equippedSlot = slotToEquip;
					_equippedSlot.Equipped = true;
					_bus.Publish(new EquippedMessage(this, _equippedSlot));
				}
			}
		}

		public void RequestUnequipSlot(IInventorySlot slot, IInventorySlot slotToEquip = null)
		{
			if (_equippingLocked)
			{
				return;
			}
			// Requests for any slot other than the equipped one are ignored, so no message is
			// sent.
			if (slot == _equippedSlot)
			{
				_bus.Publish(new RequestUnequipMessage(this, slot, slotToEquip));
			}
		}

		private void OnUnequipAccepted(UnequipAcceptedMessage msg)
		{
			UnequipSlot(msg.Slot, msg.SlotToEquip);
		}

		private void OnParkSwitching(ParkSwitchingMessage msg)
		{
			// The lock is cleared and the equipped slot is unequipped directly, without going
			// through a request.
			_equippingLocked = false;

			if (_equippedSlot != null)
			{
				UnequipSlot(_equippedSlot);
			}
		}

		private void OnSetEquipmentLock(SetEquipmentLockMessage obj)
		{
			_equippingLocked = obj.Locked;
		}

		public IProductTemplateExtension GetExtensionData(IProductTemplate template, JToken data)
		{
			return null;
		}
		public IUserProductExtension GetExtensionData(IUserProduct product, JToken data)
		{
			return null;
		}

		public IUserProductExtension GetExtensionData(IUserProduct product, IProductTemplate template, JObject token)
		{
			return null;
		}


		public void ProductAmountChanged(VOUserProduct product, int oldCount, int newCount)
		{

		}
	}
}
