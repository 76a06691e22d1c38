/*
 * Popup for eating a food product to regain energy. ProcessData reads the product and its energy
 * gain, and Init limits the selectable amount to what the user owns and what a full refill needs.
 * RefreshBar previews the resulting energy. CloseAndEat closes the popup and passes the chosen
 * amount to the confirm callback. The gain comes from the first AddEnergyAction among the
 * product's consumable effects.
 */
using System;
using System.Linq;
using GalsaNia.Scripts.Components;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Items.Consumables;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Energy.Notifications
{
    public class EatFoodNotification : AbstractNotification<EatFoodNotificationData>
    {
        public Text Title;
        public ProductQuantity UserProduct;
        public AmountPager AmountPager;
        public ProgressBar EnergyBar;

        IUserProduct _userProduct;
        IEnergyManager _energyProvider;
        int _energyGain;
        ConfirmEat _callback;

        protected override void ProcessData(EatFoodNotificationData data)
        {
            _userProduct = data.Product;
            _energyGain = GetEnergyGain(data.Product.ProductTemplate);
            _callback = data.OnConfirm;
            Title.text = data.Title;
            UserProduct.ProductCount = new ProductUserCount { Product = data.Product.ProductTemplate, Count = data.Product.Count };
        }

        protected override void registerServices()
        {
            base.registerServices();
            _energyProvider = _serviceLocator.GetService<IEnergyManager>();
        }

        protected override void Init()
        {
            base.Init();

            //count which is enough to fully refill
            int fullRefillCount =  Math.Max(1, Mathf.CeilToInt((_energyProvider.EnergyData.MaxEnergy - _energyProvider.EnergyData.CurrentEnergy) / _energyGain));
            // Example: max 100, current 37.5 and gain 20 give ceil(62.5 / 20) = 4 needed; owning 3
            // caps it at 3. fullRefillCount is at least 1 even when energy is full.
            int amount = Math.Min(_userProduct.Count,fullRefillCount);

            AmountPager.Init(1, amount, amount);
        }

        protected override void LateInit()
        {
            base.LateInit();
            RefreshBar();
        }

        public void CloseAndEat()
        {
            Close();
            if (_callback != null)
                _callback(AmountPager.CurrentAmount);
        }

        public void RefreshBar()
        {
            EnergyBar.MaxAmount = _energyProvider.EnergyData.MaxEnergy;
            EnergyBar.StaticAmount = _energyProvider.EnergyData.CurrentEnergy;
            // StaticAmount is the current energy and CurrentAmount the preview after eating,
            // capped at the maximum.
            EnergyBar.CurrentAmount = Math.Min(_energyProvider.EnergyData.CurrentEnergy + AmountPager.CurrentAmount * _energyGain, _energyProvider.EnergyData.MaxEnergy);
            // Each part is floored or truncated. Current 37.5, max 100 and two items of gain 20
            // give a preview of 77.5 and the label 37/100 (+40).
            EnergyBar.ProgressLabel = Mathf.FloorToInt(_energyProvider.EnergyData.CurrentEnergy) + "/" + Mathf.FloorToInt(EnergyBar.MaxAmount) + " (+" + Mathf.FloorToInt((int)EnergyBar.CurrentAmount - (int)_energyProvider.EnergyData.CurrentEnergy) + ")";
        }

        /// <summary>
        /// Returns 0 when the product is not consumable or has no AddEnergyAction effect.
        /// </summary>
        int GetEnergyGain(IProductTemplate product)
        {
            if (product.HasExtensionData<IConsumable>())
            {
                var consumable = product.GetExtensionData<IConsumable>();
                var action = (AddEnergyAction)consumable.Effects.FirstOrDefault((e)=>e is AddEnergyAction);

                if(action!=null)
                    return action.EnergyGain;

                return 0;
                
            }
            else
            {
                return 0;
            }
        }
    }
}
