/*
 * Shows a building's production slots in a swipe list and keeps the list in step with production
 * events from the message bus. Show creates the list provider on first use and binds each row by
 * assigning ProductionSlotViewModel.Slot. Refresh binds the stored slots again after any finish,
 * cancel, unlock or acceleration message, so those handlers expect Show to have run. When a
 * production finishes, it also publishes one flying-sprite effect per inventory update, from the
 * slot's row to the inventory slot that received the product. Subscriptions are registered with
 * the base class for cleanup.
 */
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Interfaces;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Production.Scripts;
using GalsaNia.Quatatia.Modules.Items.Products;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Items.Production.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Production.Scripts
{
    public class ProductionSlotsView : ViewModelBehavior
    {
        public SwipeListConfig SwipeListConfig;

        private SwipeListContentProvider<ProductionSlotViewModel, IProductionSlot> _pageContentProvider;
        private IEnumerable<IProductionSlot> _slots;
        private IProductManager _productManager;

        protected override void registerServices()
        {
            base.registerServices();

            _productManager = _serviceLocator.GetService<IProductManager>();
        }

        protected override void Init()
        {
            base.Init();

            AddSubscribtionForCleanup(_bus.Subscribe<ProductionFinishedMessage>(OnProductionFinished));
            AddSubscribtionForCleanup(_bus.Subscribe<ProductionCanceledMessage>(OnProductionCanceled));
            AddSubscribtionForCleanup(_bus.Subscribe<ProductionSlotUnlockedMessage>(OnProductionUnlocked));
            AddSubscribtionForCleanup(_bus.Subscribe<ProductionAcceleratedMessage>(OnProductionAccelerated));
        }

        public void Show(IEnumerable<IProductionSlot> productionSlots)
        {
            gameObject.SetActiveWithCheck(true);
            _slots = productionSlots;
            if (_pageContentProvider == null)
            {
                _pageContentProvider = new SwipeListContentProvider<ProductionSlotViewModel, IProductionSlot>(SwipeListConfig)
                {
                    UpdateDelegate = UpdateSlot,
                    ResetDelegate = ResetSlot
                };
            }
            // Each call replaces the provider's data, so showing again with other slots reuses the
            // same provider.
            _pageContentProvider.UpdateData(productionSlots);

            SwipeListConfig.UpdateDataProvider(_pageContentProvider);
        }

        public void Hide()
        {
            gameObject.SetActiveWithCheck(false);
        }

        private void UpdateSlot(ProductionSlotViewModel vm, IProductionSlot data, int index)
        {
            vm.Slot = data;
        }

        private void ResetSlot(ProductionSlotViewModel vm, int index)
        {
            // Clearing Slot hides the row, since ProductionSlotViewModel.Refresh deactivates
            // itself on null.
            vm.Slot = null;
        }

        private void Refresh()
        {
            _pageContentProvider.UpdateData(_slots);

            SwipeListConfig.UpdateDataProvider(_pageContentProvider);
        }

        private Vector3 GetSlotPosition(IProductionSlot slot)
        {
            // Matches by reference among the rows currently bound; a slot without a visible row
            // yields Vector3.zero, so its effect starts at the world origin.
            foreach (var component in _pageContentProvider.GetComponents())
            {
                if (component.Slot == slot)
                {
                    return component.transform.position;
                }
            }

            return Vector3.zero;
        }

        private void OnProductionFinished(ProductionFinishedMessage msg)
        {
            // Rows are bound again before positions are read, so each effect starts from the row
            // that now shows the slot.
            Refresh();

            foreach (InventorySlotUpdateInfo item in msg.InventoryUpdates)
            {
                var from = GetSlotPosition(msg.ProductionSlot);
                // The sprite comes from each update's product template, so a finish that fills
                // several inventory slots sends several effects.
                var effect = new MoveSpriteVisualEffect(_productManager.GetTemplate(item.ProductId).GetProductImageSprite(), from, InventoryWidget.Instance.GetSlotPosition(item.Slot),
                    EffectLayer.Overlay, "DroppedResourceEffect");
                _bus.Publish(new EffectMessage(this, effect));
            }

        }

        private void OnProductionCanceled(ProductionCanceledMessage msg)
        {
            Refresh();
        }

        private void OnProductionUnlocked(ProductionSlotUnlockedMessage msg)
        {
            Refresh();
        }

        private void OnProductionAccelerated(ProductionAcceleratedMessage msg)
        {
            Refresh();
        }
    }
}
