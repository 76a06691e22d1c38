/*
 * Drives a popup listing the sockets of one equipment item and lets the player drop a skill from
 * an inventory slot into a socket. ProcessData stores the equipment slot and reads the IEquipment
 * extension data from its product. Init then calls Refresh, which fills the swipe list with the
 * sockets and binds the slot view; Refresh reads _equipment, which only ProcessData assigns. A
 * drop is checked for lock, occupancy and a duplicate skill id, then confirmed through a text
 * popup whose Yes button runs SocketEquipmentCommand and redraws the list.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Combat.Messages;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Combat.Equipment {
    public class EquipmentSocketNotification : AbstractNotification<EquipmentSocketNotificationData> {

        public Text Title;
        public InventorySlotViewModel SlotVM;
        public SwipeListConfig SocketsConfig;

        private SwipeListContentProvider<EquipmentSocketViewModel, IEquipmentSocket> _socketsDataProvider;
        private IEquipment _equipment;
        private IInventoryManager _inventoryManager;
        private IInventorySlot _equipmentSlot;

        public override void OnAwake() {
            base.OnAwake();
            // Created only on the first call, so one provider is kept per instance; its delegates
            // bind a socket to a row view or clear a recycled row.
            if(_socketsDataProvider == null) {
                _socketsDataProvider = new SwipeListContentProvider<EquipmentSocketViewModel, IEquipmentSocket>(SocketsConfig) {
                    UpdateDelegate = UpdateSocket,
                    ResetDelegate = ResetSocket
                };
            }
        }

        protected override void registerServices() {
            base.registerServices();
            _inventoryManager = _serviceLocator.GetService<IInventoryManager>();
        }

        protected override void Init() {
            base.Init();
            Refresh();
        }

        private void Refresh() {
            // Reloads the current sockets into the provider and rebinds it to the list, so a
            // socket filled by the command shows its new item.
            _socketsDataProvider.UpdateData(_equipment.Sockets);
            SocketsConfig.UpdateDataProvider(_socketsDataProvider);
            if(SlotVM != null) {
                SlotVM.Slot = _equipmentSlot;
            }
        }

        protected override void ProcessData(EquipmentSocketNotificationData data) {
            if(Title != null) {
                Title.text = data.Title;
            }
            _equipmentSlot = data.EquipmentSlot;
            // Requires the slot and its item to be non-null, since the item's template supplies
            // the equipment data.
            _equipment = data.EquipmentSlot.Item.GetExtensionData<IEquipment>();
        }

        public void AssignSkillToSocket(SlotDroppedOnSocket dropInfo) {
            // Only an empty, unlocked socket accepts the drop; any other drop is ignored without a
            // message.
            if(dropInfo.Socket.Item == null && !dropInfo.Socket.Locked) {
                // Compares skill ids across all filled sockets, e.g. dropping a second copy of a
                // skill already in another socket shows the already socketed popup and stops.
                if(_equipment.Sockets.Any(s => s.Item != null && s.Item.ProductTemplate.GetExtensionData<ICombatSkill>().Id == dropInfo.SlotFrom.Item.ProductTemplate.GetExtensionData<ICombatSkill>().Id)) {
                    _bus.Publish(new ShowTextMessage(this, Loca.Get("popup_skill_already_socketed_text"), Loca.Get("popup_skill_already_socketed_title"), dropInfo.SlotFrom.Item.ProductTemplate.Skin));
                    return;
                }
                // Nothing changes until the player presses Yes; the callback then runs the command
                // with the captured drop info and refreshes so the new item appears.
                _bus.Publish(new ShowTextMessage(this, Loca.Get("popup_confirm_socket_text"), Loca.Get("popup_confirm_socket_title"), dropInfo.SlotFrom.Item.ProductTemplate.Skin, new[] { new NotificationButton(Loca.Get("alert_button_yes"), data => {
                    var command = new SocketEquipmentCommand(_inventoryManager, dropInfo.SlotFrom, _equipmentSlot, dropInfo.Socket);
                    command.Execute();
                    Refresh();
                },NotificationButtonType.Blue) }));
            }
        }


        /// <summary>
        /// Passing null hides the row, because EquipmentSocketViewModel deactivates itself when it
        /// has no socket.
        /// </summary>
        private void ResetSocket(EquipmentSocketViewModel comp, int index) {
            comp.SetData(null);
        }

        private void UpdateSocket(EquipmentSocketViewModel comp, IEquipmentSocket data, int index) {
            comp.SetData(data);
        }
    }

    public class EquipmentSocketNotificationData : INotificationData {
        public string Title { get; set; }
        public string Content { get; set; }
        public PopupPriority Priority { get { return PopupPriority.PRIORITY_HIGH; } }
        public PopupFlag PopupFlags { get; set; }
        public WindowMode WindowMode { get { return WindowMode.ShowOverlay | WindowMode.ShowInventory; } }
        public IInventorySlot EquipmentSlot { get; set; }
    }
}
