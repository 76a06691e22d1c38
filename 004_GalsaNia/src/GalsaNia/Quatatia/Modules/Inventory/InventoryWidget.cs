/*
 * Unity view for the main inventory that binds one InventorySlotViewModel per slot through a
 * ListProvider and handles the messages those views send upward. Init builds the provider,
 * subscribes to inventory-changed and item-combined messages, and fills the list if the inventory
 * manager is ready. SelectItem, DeselectItem, SlotClicked and MoveToAnotherSlot pass user actions
 * on to the equipment, inventory, conversion, consumable, payment and popup services.
 * OnInventorySlotItemCombined and GetSlotPosition look up slot views, also inside sub-inventory
 * panels, to place effects.
 */
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Combat.Equipment;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Items.Consumables;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.Convertibles;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Modules.Shop.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Inventory
{
	public class InventoryWidget : ViewModelBehavior
	{
		/// <summary>
		/// Assigned in OnAwake, so the most recently awakened widget wins.
		/// </summary>
		public static InventoryWidget Instance;

		public ListConfig InventorySlots;
        public int MaxSubInventoryOverlap = 2;
		public ToggleGroup ToggleGroup;

		/// <summary>
		/// Created once in Init; its UpdateDelegate binds each slot to a pooled view through
		/// UpdateSlot.
		/// </summary>
		private ListProvider<IInventorySlot, InventorySlotViewModel> _generalInventoryListProvider;
		private IEquipmentManager _equipmentManager;
		private IInventoryManager _inventoryManager;
        private IProductConverterManager _productConverter;
        private IConsumablesManager _consumablesManager;

		public override void OnAwake()
		{
			base.OnAwake();
            Instance = this;
		}

        protected override void registerServices()
        {
            base.registerServices();

            _equipmentManager = this._serviceLocator.GetService<IEquipmentManager>();
            _inventoryManager = this._serviceLocator.GetService<IInventoryManager>();
            _productConverter = this._serviceLocator.GetService<IProductConverterManager>();
            _consumablesManager = this._serviceLocator.GetService<IConsumablesManager>();
        }

        protected override void Init()
		{
			base.Init();

			// The null guard keeps a single provider if Init runs more than once.
			if (this._generalInventoryListProvider == null)
			{
				this._generalInventoryListProvider = new ListProvider<IInventorySlot, InventorySlotViewModel>(InventorySlots)
				{
					UpdateDelegate = (slot, data) => this.UpdateSlot(slot, data)
				};
			}

			AddSubscribtionForCleanup(_bus.Subscribe<InventoryChangedMessage>(OnInventoryChanged));
			AddSubscribtionForCleanup(_bus.Subscribe<InventorySlotItemCombinedMessage>(this.OnInventorySlotItemCombined));

			// If the inventory manager is not yet initialized, the list stays empty until an
			// InventoryChangedMessage arrives.
			Refresh();
		}

		public int GetInventorySize()
		{
			// Returns 0 before Init has created the provider.
			return this._generalInventoryListProvider != null ? this._generalInventoryListProvider.DataProvider.Count() : 0;
		}

		public void BuyItem(IShopItem shopItem)
		{
			_bus.Publish(new BuyItemMessage(this, shopItem));
		}

		public void AssignProductToSlot (ProductDroppedOnSlot productInfo)
		{
			
		}

		public void MoveToAnotherSlot(SlotDroppedOnSlot slotInfo)
		{
			// Called with drop data; the inventory manager carries out the move.
			_inventoryManager.MoveItem(slotInfo.SlotFrom, slotInfo.SlotTo);
		}
		
		public void SelectItem(IInventorySlot slot)
		{
			// Reached through SendMessageUpwards when a slot toggle is switched on.
			_equipmentManager.EquipSlot(slot);
		}

		public void SlotClicked(IInventorySlot slot)
		{
            // The order of checks sets priority: an item matching several kinds gets only the
            // first action. The caller has already skipped hidden slots; a locked slot is offered
            // for sale at the premium slot price; an empty slot's null Item is not guarded here.
            if (slot.Locked)
            {
                // The game constant is cast to uint, and the payment request runs only from the
                // popup's confirm callback.
                var request = new BuyInventorySlotRequest(slot, slot.Inventory, new VOPrice { Currency = Currency.Premium, Amount = (uint)_serviceLocator.GetService<IGameConstants>().GetNumber("inventory_premium_slot_level_price") });
                request.ShowConfirmationPopup(Loca.Get("popup_buy_inventory_slot_title"), Loca.Get("popup_buy_inventory_slot_content"),
                    notification => _serviceLocator.GetService<IPaymentManager>().ExecuteRequest(request), "icon_currency_premium");
            }
            else if (slot.Item.ProductTemplate.HasExtensionData<ConvertibleProductExtension>())
            {
                this._productConverter.ConvertProduct(slot);
            }
			else if (slot.Item.HasExtensionData<SubInventoryProductData>() && slot.Inventory is VOSubInventory == false)
			{
				// Clicking a container closes the sub-inventory panels of every other top-level
				// view; the clicked view's own OnClick flips its panel.
				foreach (var iSlot in this._generalInventoryListProvider.DataProvider)
				{
					if (iSlot.Slot == slot)
						continue;

					iSlot.ToggleSubInventory(false);
				}
			}
            else if (slot.Item.ProductTemplate.HasExtensionData<IConsumable>())
            {
                this._consumablesManager.Consume(slot);
            }
			else if (slot.Item.HasExtensionData<IEquipment>())
			{
				base._bus.Publish(new ShowPopupMessage(this, typeof(EquipmentSocketNotification), null, new EquipmentSocketNotificationData()
				{
					Title = Loca.Get("popup_socket_title"),
					EquipmentSlot = slot,
				}));
			}
			else if (slot.Item.ProductTemplate.HasExtensionData<ICombatSkill>())
			{
				// combatItem is checked before skill; an item in neither category shows nothing.
				if (slot.Item.ProductTemplate.Categories.Contains(ProductCategory.combatItem))
				{
					_bus.Publish(new ShowTextMessage(this, Loca.Get("popup_combat_item_text"), Loca.Get("popup_combat_item_title"), slot.Item.ProductTemplate.Skin));
				}
                else if (slot.Item.ProductTemplate.Categories.Contains(ProductCategory.skill))
                {
                    _bus.Publish(new ShowTextMessage(this, Loca.Get("popup_combat_skill_text"), Loca.Get("popup_combat_skill_title"), slot.Item.ProductTemplate.Skin));
                }
			}
		}

		public void DeselectItem(IInventorySlot slot)
		{
			// Reached through SendMessageUpwards when a slot toggle is switched off.
			this._equipmentManager.RequestUnequipSlot(slot);
		}

		private void Refresh()		
		{
			// Until the manager is initialized, refresh requests are ignored.
			if (this._inventoryManager.IsInitialized)
				this._generalInventoryListProvider.UpdateData(this._inventoryManager.Inventory.Slots);
		}

		private void UpdateSlot(InventorySlotViewModel slot, IInventorySlot data)
		{
			// The group must be set before Slot, because assigning Slot runs Refresh, which passes
			// Toggle.group on to the sub-inventory panel.
			slot.Toggle.group = ToggleGroup;
			slot.Slot = data;
		}

		private void ResetSlot(InventorySlotViewModel slot)
		{
			slot.Slot = null;
		}
		
		private void OnInventoryChanged (InventoryChangedMessage msg)
		{
			Refresh();
		}

		private void OnInventorySlotItemCombined(InventorySlotItemCombinedMessage msg)
		{
			// Top-level views are searched first. The fallback searches only the first view whose
			// panel has sub-slot views, so a slot in any other panel gets no effect.
			var slotViewModel = this._generalInventoryListProvider.Components.FirstOrDefault(s => s.Slot == msg.Slot);

			if (slotViewModel == null)
			{
				var invSlotViewModel = this._generalInventoryListProvider.Components.FirstOrDefault(s => s.SubInventory != null && s.SubInventory.GetSubInventorySlotViewModels().Count > 0 );
				slotViewModel = invSlotViewModel != null ? invSlotViewModel.SubInventory.GetSubInventorySlotViewModels().FirstOrDefault(e => e.Slot == msg.Slot) : null;
            }

			if (slotViewModel != null)
			{
				slotViewModel.ShowCombinationEffect();
			}
		}

		public Vector3 GetSlotPosition(IInventorySlot slot)
		{
			// A sub-inventory slot resolves to the top-level view holding its container item.
			// Otherwise the matching view is used, and if none matches the widget's own position
			// is returned.
			if (slot.Inventory is VOSubInventory)
            {
                var item = ((VOSubInventory)slot.Inventory).Item;

                foreach (var component in _generalInventoryListProvider.Components)
                {
                    if (component.Slot.Item == item)
                    {
                        return component.transform.position;
                    }
                }
            }
            foreach (var component in _generalInventoryListProvider.Components)
            {
                if (component.Slot == slot)
                {
                    return component.transform.position;
                }
            }

            return transform.position;
		}
	}		
}
