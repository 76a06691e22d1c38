/*
 * Keeps an equipment widget in step with the currently equipped slot: it shows that item's icon
 * and durability and opens or closes an animator. registerServices fetches the equipment manager
 * before Init runs Refresh. Init then subscribes to equip, unequip, slot-change and application
 * shutdown messages, so each of these redraws or closes the widget. The subscriptions are
 * registered for cleanup.
 */
using GalsaNia.Quatatia.Modules.Inventory;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Equipment.Scripts
{
    public class EquipmentSelectionWidget : ViewModelBehavior
    {
        public ProductImage Icon;
        public Animator Animator;
        public ProgressBar DurabilityBar;

        IEquipmentManager _equipmentManager;

        protected override void registerServices()
        {
            base.registerServices();
            // Refresh reads this manager, so it has to be resolved here, before Init calls
            // Refresh.
            _equipmentManager = _serviceLocator.GetService<IEquipmentManager>();
        }

        protected override void Init()
        {
            base.Init();
            AddSubscribtionForCleanup(_bus.Subscribe<EquippedMessage>(OnEquipped));
            AddSubscribtionForCleanup(_bus.Subscribe<UnequippedMessage>(OnUnequipped));
            AddSubscribtionForCleanup(_bus.Subscribe<Core.Application.DeInitializeApplicationMessage>(OnDeInit));
            AddSubscribtionForCleanup(_bus.Subscribe<InventorySlotChangedMessage>(OnSlotChanged));
            Refresh();
        }

        void OnSlotChanged(InventorySlotChangedMessage obj)
        {
            Refresh();
        }

        /// <summary>
        /// On application shutdown only the animator is closed; the icon and the bar are left as
        /// they are.
        /// </summary>
        void OnDeInit(Core.Application.DeInitializeApplicationMessage msg)
        {
            if(Animator != null)
            {
                Animator.SetBool("Open", false);
            }
        }

        void OnUnequipped(UnequippedMessage msg)
        {
            Refresh();
        }

        void OnEquipped(EquippedMessage msg)
        {
            Refresh();
        }

        public void UnequipCurrentItem()
        {
            // Does nothing when no slot is equipped; otherwise the unequip is requested through
            // the manager.
            if(_equipmentManager.EquippedSlot != null)
            {
                _equipmentManager.RequestUnequipSlot(_equipmentManager.EquippedSlot, null);
            }
        }

        void Refresh()
        {
            if(Icon != null)
            {
                if(_equipmentManager.EquippedSlot != null && _equipmentManager.EquippedSlot.Item != null)
                {
                    Icon.Product = _equipmentManager.EquippedSlot.Item.ProductTemplate;
                }else
                {
                    Icon.Product = null;
                }
            }
            if(DurabilityBar != null)
            {
                // The bar shows only when the equipped item carries repairable data. Its maximum
                // comes from the template and its fill from the item, for example 7 of 20.
                if (_equipmentManager.EquippedSlot != null && _equipmentManager.EquippedSlot.Item != null &&
                    _equipmentManager.EquippedSlot.Item.HasExtensionData<Tools.IRepearable>())
                {
                    DurabilityBar.gameObject.SetActive(true);
                    DurabilityBar.MaxAmount = _equipmentManager.EquippedSlot.Item.ProductTemplate.GetExtensionData<Tools.IRepearableTemplate>().Durability;
                    var val = _equipmentManager.EquippedSlot.Item.GetExtensionData<Tools.IRepearable>().Durability;
                    DurabilityBar.CurrentAmount = val;
                }
                else
                {
                    DurabilityBar.gameObject.SetActive(false);
                }
            }

            if (Animator != null)
            {
                // Open follows only whether a slot is equipped, even if that slot holds no item,
                // while the icon needs both a slot and an item.
                Animator.SetBool("Open", _equipmentManager.EquippedSlot != null);
            }
        }
    }
}
