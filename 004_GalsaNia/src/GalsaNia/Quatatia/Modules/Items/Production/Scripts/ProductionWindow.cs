/*
 * Hosts production for one building and switches between two panels, the slot overview and the
 * product selection, each with its own title. LateInit opens the overview, so the slot list is
 * built only after Init and service registration. Child rows reach this window through
 * SendMessageUpwards by method name (ChooseProduction, OnCollectProduction, OnCancelProduction,
 * OnAccelerateProduction, UnlockSlot), and each call is passed on to the production manager, with
 * the building's owner where needed. Picking a product opens a quantity popup, and the overview
 * returns when a ProductionStartedMessage arrives on the bus. Opening and closing play sounds.
 */
using System;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Items.Production.Notifications;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Items.Production.Messages;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Items.Production.Scripts
{
    public class ProductionWindow : BaseWindow<ProductionWindowAction>
    {
        public Text Title;

        public ProductionSlotsView SlotOverview;

        public ProductSelectionView ProductSelection;

        private IProductionManager _productionManager;
        /// <summary>
        /// Remembered when the selection opens and passed into the quantity popup, so it names the
        /// slot the chosen product will run in.
        /// </summary>
        private IProductionSlot _selectedSlot;

        protected override void Init()
        {
            base.Init();

            AddSubscribtionForCleanup(_bus.Subscribe<ProductionStartedMessage>(OnProductionStarted));

            ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("open_house");
        }

        protected override void LateInit()
        {
            base.LateInit();
            ShowProductionSlots();
        }

        protected override void registerServices()
        {
            base.registerServices();
            _productionManager = _serviceLocator.GetService<IProductionManager>();
        }

        public override void OnCloseClicked()
        {
            base.OnCloseClicked();
            ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("close_house");
        }

        private void ShowProductionSlots()
        {
            Title.text = Loca.Get("production_window_current_production");
            ProductSelection.Hide();
            // Slots come from the building data as stored and are cast to IProductionSlot for the
            // list.
            SlotOverview.Show(_windowAction.BuildingData.Data.production_slots.Cast<IProductionSlot>());
        }

        private void ShowProductSelection(IProductionSlot slot)
        {
            Title.text = Loca.Get("production_window_choose_production");
            _selectedSlot = slot;
            SlotOverview.Hide();
            ProductSelection.Show(_windowAction.BuildingData, slot);
        }

        public void ChooseProduction(IProductionSlot slot)
        {
            ShowProductSelection(slot);
        }

        public void OnProductionChosen(IProductConversion conversion)
        {
            // The popup's upper bound is the smaller limit: if the manager allows 12 and the
            // building caps at 5, the player can choose at most 5.
            var maxProduction = Mathf.Min(_productionManager.GetMaxProduction(conversion), _windowAction.BuildingData.Data.MaxProduction);
            var data = new ChooseProductionNotificationData()
            {
                MaxProduction = maxProduction,
                ProductConversion = conversion,
                ProductionSlot = _selectedSlot
            };
            var config = new NotificationConfig(typeof (ChooseProductionNotification), new NotificationButton[] {}, data);

            _bus.Publish(new ShowPopupMessage(this, config));
        }

        private void OnShowLockedReason(ProductConversionViewModel vm)
        {
            // Missing products do not block a start here; that case goes straight to the quantity
            // popup, in line with VOProductConversion.HardLocked, while any other reason gets an
            // explanation popup.
            if (vm.LockedReason != ProductionLockedReason.MissingProducts)
            {
                _bus.Publish(new ShowPopupMessage(this, new NotificationConfig(typeof (StandardNotification), new NotificationButton[] {},
                    new StandardNotificationData()
                    {
                        Icon = "fehlt",
                        Title = GetLockReasonTitle(vm.LockedReason),
                        Content = GetLockReasonContent(vm.LockedReason, vm.ProductConversion),
                        Priority = PopupPriority.PRIORITY_NORMAL
                    })));
            }
            else
            {
                OnProductionChosen(vm.ProductConversion);
            }
        }

        private string GetLockReasonTitle(ProductionLockedReason reason)
        {
            // The enum name is shown as the title without localization.
            return reason.ToString();
        }

        private string GetLockReasonContent(ProductionLockedReason reason, IProductConversion conversion)
        {
            // Only MinLevel and UpgradeRequired have localized text with their required number;
            // other reasons fall back to the enum name.
            switch (reason)
            {
                case ProductionLockedReason.MinLevel:
                    return Loca.Get("shop_item_locked_min_level", "level", conversion.MinLevel.ToString());
                case ProductionLockedReason.UpgradeRequired:
                    return Loca.Get("production_locked_upgrade", "upgrade", conversion.UpgradeStage.ToString());
                default:
                    return reason.ToString();
            }
        }

        public void OnCollectProduction(IProductionSlot slot)
        {
            _productionManager.CollectProduction(slot, _windowAction.BuildingData.Owner);
        }

        public void OnCancelProduction(IProductionSlot slot)
        {
            _productionManager.CancelProduction(slot, _windowAction.BuildingData.Owner, true);
        }

        public void OnAccelerateProduction(IProductionSlot slot)
        {
            _productionManager.AccelerateProduction(slot);
        }

        public void UnlockSlot(IProductionSlot slot)
        {
            _productionManager.UnlockSlot(slot);
        }

        private void OnProductionStarted(ProductionStartedMessage message)
        {
            // Starting a production returns to the slot overview, which also hides the selection
            // panel.
            ShowProductionSlots();
        }
    }
}
