/*
 * Window listing warehouse slots in a recycled swipe list, with category toggles that sort
 * matching slots ahead of the rest. A WarehouseWindowAction can supply its own slots, a title key
 * and whether upgrade slots are appended; without one, the player's warehouse is shown with
 * upgrades. RefreshSlots rebuilds the whole list whenever the filter, a slot move, or a product or
 * inventory message changes something. Opening and closing play sounds, and disabling the window
 * releases the warehouse movement lock.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products.DataTransfer;
using GalsaNia.Quatatia.Modules.Items.Products.EntityModules;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Player.Messages;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Upgrades;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Items.Products.Scripts
{
    public class WarehouseWindow : BaseWindow<WarehouseWindowAction>
	{
		[System.Serializable]
		public class WarehouseToggle
		{
			public Toggle Toggle;
			/// <summary>
			/// Categories this toggle selects; an empty array stands for the unfiltered view that
			/// Init uses when the window opens.
			/// </summary>
			public ProductCategory[] Filter;
			public string Loca;
		}
		
		public SwipeListConfig SlotConfig;
		public WarehouseToggle[] Toggles;
		public ToggleGroup ToggleGroup;
		public Text Title;

		/// <summary>
		/// Starts empty, so the first refresh keeps the source order of the slots.
		/// </summary>
		private IEnumerable<ProductCategory> _filteredCategories = new List<ProductCategory>();
		private SwipeListContentProvider<WarehouseSlotViewModel, IInventorySlot> _slotsContentProvider;
        private IProductManager _productManager;
        private IInventoryManager _inventoryManager;
        private bool _showUpgrades;

        public override void OnAwake()
		{
			base.OnAwake();

			if (_slotsContentProvider == null)
			{
				_slotsContentProvider =
					new SwipeListContentProvider<WarehouseSlotViewModel, IInventorySlot>(SlotConfig)
					{
						UpdateDelegate = UpdateSlot,
						ResetDelegate = ResetSlot
					};
			}
		}

		public override void OnDisable () 
		{
			base.OnDisable ();
			_bus.Publish(new UnSetMovementLockMessage(this, MovementLockType.Warehouse));
		}

		protected override void Init()
		{
			base.Init();

			// Subscriptions are registered for cleanup; each of these messages triggers a full
			// refresh.
			AddSubscribtionForCleanup(_bus.Subscribe<ProductsChangedMessage>(OnProductsChanged));
			AddSubscribtionForCleanup(_bus.Subscribe<InventoryChangedMessage>(OnInventoryChanged));
			AddSubscribtionForCleanup(_bus.Subscribe<InventorySlotChangedMessage>(OnInventorySlotChanged));

			ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("open_house");

			// First throws if no toggle has an empty filter, so one such toggle must be
			// configured.
			var current = Toggles.First(t => t.Filter.Length == 0);
			SetTitle(current);
			RefreshSlots();
		}

		private void SetTitle(WarehouseToggle current)
		{
			if (_windowAction != null && _windowAction.TitleKey != null)
			{
				// The localized toggle label fills the filter parameter of the title text.
				Title.text = Loca.Get(_windowAction.TitleKey, "filter", Loca.Get(current.Loca));
			}
			else
			{
				Title.text = Loca.Get("window_warehouse_title", "filter", Loca.Get(current.Loca));
			}
		}

		public override void OnCloseClicked()
		{
			base.OnCloseClicked();

			ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("close_house");
		}

		protected override void registerServices()
		{
			base.registerServices();
			_productManager = _serviceLocator.GetService<IProductManager>();
			_inventoryManager = _serviceLocator.GetService<IInventoryManager>();
		}

		public void UseToggle(Toggle toggle)
		{
			// Only the toggle being switched on reacts, so the off event from the previously
			// active toggle in the group changes nothing.
			if (toggle.isOn)
			{
				var current = Toggles.First(t => t.Toggle == toggle);

				SetFilter(current.Filter);
				SetTitle(current);
			}
		}

		private void SetFilter(IEnumerable<ProductCategory> categories)
		{
			_filteredCategories = categories;
			RefreshSlots();
		}

		public void MoveToAnotherSlot(SlotDroppedOnSlot slotInfo)
		{
			_inventoryManager.MoveItem(slotInfo.SlotFrom, slotInfo.SlotTo);
			RefreshSlots();
		}

		/// <summary>
		/// Slots come from the action when it gives them, otherwise from the warehouse. With a
		/// filter, matching slots are sorted by product id descending, followed by the rest in the
		/// same order with empty slots last, since string.Empty sorts lowest; upgrade slots come at
		/// the end.
		/// </summary>
		private void RefreshSlots()
		{
			IEnumerable<IInventorySlot> inventory = _windowAction != null && _windowAction.Slots != null ?
                                    _windowAction.Slots :
                                    _productManager.GetWarehouse().Slots;

			var filteredSlots = inventory.Where(
				slot =>
				{
					// An empty filter matches nothing, so every slot falls into other.
					return slot.Item != null && _filteredCategories.Count() > 0 &&
					       slot.Item.ProductTemplate.Categories.Any(cat => _filteredCategories.Contains(cat));
				});

			// Lazy query: Contains re-runs the filter query for each slot when the list is
			// enumerated.
			var other = inventory.Where(slot => !filteredSlots.Contains(slot));
			if (_filteredCategories.Count() > 0)
			{
				filteredSlots = filteredSlots.OrderByDescending(slot => slot.Item.ProductId);
				other = other.OrderByDescending(slot => slot.Item != null ? slot.Item.ProductId : string.Empty);
			}

			_slotsContentProvider.UpdateData(filteredSlots.Concat(other).Concat(UpgradeableSlots()));
			SlotConfig.UpdateDataProvider(_slotsContentProvider);
		}

		/// <summary>
		/// Yields locked placeholder slots: one premium upgrade slot, then one locked slot for each
		/// unit of warehouse space that the next upgrade stage of the first building with a
		/// WarehouseProviderModule adds.
		/// </summary>
		private IEnumerable<IInventorySlot> UpgradeableSlots()
		{
			if (_windowAction == null || _windowAction.ShowUpgrades)
            {
				yield return new VOPremiumUpgradeSlot {Inventory = _productManager.GetWarehouse(), Locked = true};
                
				// upgrades from warehouse
				var warehouse =
					ServiceLocator.Instance.GetService<IInstanceManager>()
						.Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.BUILDINGS)
						.FirstOrDefault(each => each.HasModule<WarehouseProviderModule>());
				if (warehouse != null)
				{
					var upgrades = warehouse.GetModule<UpgradeModule>();
					if (upgrades != null)
					{
						var amount = 0;
						foreach (var templ in upgrades.Templates)
						{
							// Only the next stage counts. Example: next-stage bonuses of 5 and 3
							// warehouse space give 8 locked slots; each amount is truncated by the
							// int cast.
							if (templ.Stage == upgrades.CurrentStage + 1)
							{
								foreach (var bonus in templ.UpgradeBoni)
								{
									if (bonus.Type == UpgradeType.WAREHOUSE_SPACE)
									{
										amount += (int) bonus.Amount;
									}
								}
							}
						}

						for (int i = 0; i < amount; i++)
						{
							yield return new VOInventorySlot
							{
								Id = (MongoId) (-1),
								Locked = true
							};
						}
					}
				}
			}
        }

		private void UpdateSlot(WarehouseSlotViewModel vm, IInventorySlot data, int index)
		{
			vm.Slot = data;
			// Joining the window's toggle group lets Unity switch the other slot toggles off when
			// one is switched on.
			vm.Toggle.group = ToggleGroup;
		}

		private void ResetSlot(WarehouseSlotViewModel vm, int index)
		{
			// Clears the slot data when the list resets a view.
			vm.Slot = null;
		}

		private void OnInventoryChanged(InventoryChangedMessage msg)
		{
			RefreshSlots();
		}

		private void OnProductsChanged(ProductsChangedMessage msg)
		{
			RefreshSlots();
		}

		private void OnInventorySlotChanged(InventorySlotChangedMessage obj)
		{
			RefreshSlots();
		}
	}
}
