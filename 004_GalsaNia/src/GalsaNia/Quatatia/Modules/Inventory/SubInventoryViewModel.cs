/*
 * Shows a sub-inventory's slots in a list that shares the main inventory's toggle group. After
 * layout, it shifts the list left when, placed beside its parent slot, it would reach past the
 * main inventory plus the widget's allowed overlap. SetData supplies the inventory and toggle
 * group and rebuilds the slots. InitSlots reads _inventory, so it needs that data. Close asks
 * ancestors to close this sub-inventory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Products;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Inventory
{
    public class SubInventoryViewModel : ViewModelBehavior
    {
        public ListConfig Slots;

        private ListProvider<IInventorySlot, InventorySlotViewModel> _slotProvider;

        private IInventory _inventory;

        private ToggleGroup _toggleGroup;

        protected override void Init()
        {
            base.Init();
            InitSlots();
        }

        private void InitSlots()
        {
            // The provider is created once; later calls only feed it the current slots.
            if (_slotProvider == null)
            {
                _slotProvider = new ListProvider<IInventorySlot, InventorySlotViewModel>(Slots)
                {
                    UpdateDelegate = UpdateSlot
                };
            }

            _slotProvider.UpdateData(_inventory.Slots);

            AdjustLayout();
        }


        void AdjustLayout()
        {
            // Coroutines cannot start on an inactive object; OnEnable resizes once it becomes
            // active.
            if (isActiveAndEnabled)
                StartCoroutine(LateResize());
        }

        void OnEnable()
        {
            StartCoroutine(LateResize());
        }

        IEnumerator LateResize()
        {
            // Waits for the end of the frame so the layout has sized the RectTransform read in
            // Adjusting.
            yield return new WaitForEndOfFrame();

            Adjusting();
            yield return null;
        }

        void Adjusting()
        {
            InventorySlotViewModel parentSlot = GetComponentInParent<InventorySlotViewModel>();
            InventoryWidget widget = GetComponentInParent<InventoryWidget>();

            // Only adjusts when nested both in an inventory slot and in an inventory widget.
            if (parentSlot != null && widget != null)
            {
                int parentidx = parentSlot.transform.GetSiblingIndex();
                int subInventorySize = _inventory.Slots.Count();
                int mainInventorySize = widget.GetInventorySize();
                int overlap = widget.MaxSubInventoryOverlap;

                // Slots past the allowed edge. Example: parent index 8, 4 sub slots, main size 10
                // and overlap 1 give 12 - 11 = 1.
                int scroll = (parentidx + subInventorySize) - (mainInventorySize + overlap);

                // The width is truncated and divided as integers. Example: 250 wide over 4 slots
                // gives 62.
                float slotSize = (int)Slots.GetComponent<RectTransform>().rect.width / subInventorySize;

                var layout = GetComponent<HorizontalLayoutGroup>();

                // Negative padding shifts the list left by whole slots, for example -62 for one
                // slot.
                if (scroll > 0)
                    layout.padding.left = (int)(-slotSize * scroll);
                else
                    layout.padding.left = 0;

                LayoutRebuilder.MarkLayoutForRebuild(layout.GetComponent<RectTransform>());
            }
        }


        public void SetData(IInventory inventory, ToggleGroup toggleGroup)
        {
            _toggleGroup = toggleGroup;
            _inventory = inventory;
            InitSlots();
        }

        public void Close()
        {
            // Calls CloseSubInventory on this object and its ancestors, passing the inventory to
            // close.
            gameObject.SendMessageUpwards("CloseSubInventory", _inventory);
        }

        private void UpdateSlot(InventorySlotViewModel vm, IInventorySlot data)
        {
            // All sub slots join the toggle group passed to SetData.
            vm.Toggle.group = _toggleGroup;
            vm.Slot = data;
        }

        public List<InventorySlotViewModel> GetSubInventorySlotViewModels()
        {
            List<InventorySlotViewModel> sub = new List<InventorySlotViewModel>();
            // Returns an empty list before the slots are first built.
            if (_slotProvider != null)
            {
                sub = (_slotProvider.Components).ToList();
            }

            return sub;
        }
    }
}
