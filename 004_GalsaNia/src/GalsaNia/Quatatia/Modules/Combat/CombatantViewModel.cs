/*
 * Shows one equippable combatant. Its stats are the base stats plus those of equipped items whose
 * durability is above 0, merged by type. Each equipment slot view is bound to the combatant slot
 * whose categories include that view's allowed equipment. Refresh runs on Init, on SetData, and on
 * inventory changes to this combatant's slots. Dropping one slot on another moves the item through
 * the inventory manager, and clicking an occupied slot opens the socket popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Combat.Equipment;
using GalsaNia.Quatatia.Modules.Combat.Messages;
using GalsaNia.Quatatia.Modules.Combat.Stats;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Services;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Combat {
	public class CombatantViewModel : ViewModelBehavior {

		public List<EquipmentSlotViewModel> EquipmentSlots;

		public ListConfig StatsConfig;
		ListProvider<CombatStat, CombatStatViewModel> _statsProvider;

		private IEquippableCombatantData _combatant;
		private bool _mayEquip;
		private IInventoryManager _inventoryManager;
	    public CombatantUIRenderComponent Renderer;

		public override void OnAwake() {
			base.OnAwake();

			// Refresh does nothing until this provider exists.
			if (_statsProvider == null) {
				_statsProvider = new ListProvider<CombatStat, CombatStatViewModel>(StatsConfig) {
					UpdateDelegate = UpdateStat
				};
			}

		}

		protected override void registerServices() {
			base.registerServices();
			_inventoryManager = _serviceLocator.GetService<IInventoryManager>();
		}

		protected override void Init() {
			base.Init();
			AddSubscribtionForCleanup(_bus.Subscribe<InventorySlotChangedMessage>(OnSlotChanged));

			Refresh();
		}

		protected override void DeInit() {
			base.DeInit();

			if (Renderer != null) {
				Renderer.DeInit();
			}
		}

		public void SetData(IEquippableCombatantData combatant, bool mayEquip = true) {
			_combatant = combatant;
			_mayEquip = mayEquip;

			Refresh();
		}

		private void Refresh() {
			// Nothing is built until SetData has supplied a combatant, so the Refresh from Init
			// before SetData is a no-op.
			if (_combatant != null && _statsProvider != null) {

				var stats = new List<CombatStat>();

				AddStats(stats, _combatant.Stats);

				foreach (var slot in _combatant.EquipmentSlots) {
					if (slot.Item == null) {
						continue;
					}

					var equipment = slot.Item.GetExtensionData<IEquipment>();

					// Equipment with durability 0 or below stays equipped but adds no stats.
					if (equipment.Durability <= 0) {
						continue;
					}

					AddStats(stats, equipment.Stats);
				}

				_statsProvider.UpdateData(stats);

				foreach (var slotVM in EquipmentSlots) {
					// A view whose equipment type matches no slot receives null.
					IInventorySlot slot = _combatant.EquipmentSlots.FirstOrDefault(s => s.Categories.Contains(slotVM.AllowedEquipment));
					slotVM.SetData(slot, _mayEquip);
				}
			    
			    if (Renderer != null)
			    {
			        Renderer.Init(_combatant);
			    }
			} 
		}

		/// <summary>
		/// Merges stats by type into new entries, so the source stat objects are never changed.
		/// Example: base Attack 5 plus a sword's Attack 3 gives one Attack entry of 8.
		/// </summary>
		private void AddStats(List<CombatStat> toList, IEnumerable<CombatStat> newStats) {
			
			foreach (var stat in newStats) {
				var vm = toList.FirstOrDefault(s => s.Type == stat.Type);

				if (vm == null) {
					vm = new CombatStat {
						Type = stat.Type
					};
					toList.Add(vm);
				}

				vm.Value += stat.Value;
			}
		}

		public void AssignProductToSlot(SlotDroppedOnSlot slotInfo) {
			_inventoryManager.MoveItem(slotInfo.SlotFrom, slotInfo.SlotTo);
		}

		public void SlotClicked(IInventorySlot slot) {
			// Clicking an empty slot does nothing.
			if (slot.Item != null) {
				_bus.Publish(new ShowPopupMessage(this, 
					typeof(EquipmentSocketNotification), 
					null, 
					new EquipmentSocketNotificationData {
						Title = Loca.Get("popup_socket_title"),
						EquipmentSlot = slot
					})
				);
			}
		}

		void UpdateStat(CombatStatViewModel comp, CombatStat data) {
			comp.SetData(data);
		}

		void OnSlotChanged(InventorySlotChangedMessage msg) {
			// Only changes to this combatant's own slots trigger a rebuild. Slot changes that arrive
			// before SetData has supplied a combatant are ignored.
			if (_combatant != null && _combatant.EquipmentSlots.Any(s => s.Id == msg.Slot.Id)) {
				Refresh();
			}
		}
	}
}
