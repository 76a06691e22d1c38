/*
 * Fills a tooltip for a shop item from its ShopItemViewModel. It sets title, description, listed
 * price, energy gain for consumable products, and a message explaining why the item can't be
 * bought. The view passes itself to InfoDisplay as the data source. ShopItemToolTipTrigger creates
 * the config with the hovered row and shows it through ToolTipManager, but only when the row is
 * bound to an item.
 */
using GalsaNia.Quatatia.Modules.Items.Consumables;
using GalsaNia.Quatatia.Modules.Shop.Scripts;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.Shop;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.ToolTips.Scripts;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Shop.ToolTip {
    public class ShopItemToolTip : BaseToolTipView<ShopItemToolTipConfig>, IBasicToolTipInfoProvider
    {
        public BasicToolTipInfo InfoDisplay;

        #region IBasicToolTipInfoProvider

        public string Title { get; set; }

        public string Description { get; set; }

        public string ErrorMessage { get; set; }
        
        public IBasePrice Price { get; set; }
        
        public int Energy { get; set; }

        #endregion

        /// <summary>
        /// All fields are set before InfoDisplay.Data is assigned, so the display reads complete
        /// values.
        /// </summary>
        public override void SetData(ShopItemToolTipConfig data)
        {
            var item = data.Item.Item;
            Title = item.Translation;
            Description = item.DescriptionTranslation;
            SetErrorMessage(data.Item);
            Price = item.Price;
            // Only ProductShopInfo items carry a product template. Every other item shows zero
            // energy.
            if (data.Item.Item is ProductShopInfo)
            {
                SetEnergy(((ProductShopInfo) data.Item.Item).ProductTemplate);
            }else
            {
                Energy = 0;
            }
            
            InfoDisplay.Data = this;
        }

        private void SetEnergy(IProductTemplate product)
        {
            if (product.HasExtensionData<IConsumable>())
            {
                IConsumable consumable = product.GetExtensionData<IConsumable>();
                // Only the first AddEnergyAction among the effects counts. The cast can't fail,
                // because the filter selects by that type.
                AddEnergyAction addEnergyAction = (AddEnergyAction)consumable.Effects.FirstOrDefault(e => e is AddEnergyAction);
                if (addEnergyAction != null)
                {
                    Energy = addEnergyAction.EnergyGain;
                }
                else
                {
                    Energy = 0;
                }
            }
            else
            {
                Energy = 0;
            }
        }

        private void SetErrorMessage(ShopItemViewModel item)
        {
            if (item.Locked)
            {
                // Each lock reason maps to its own text, with the level or the required upgrade
                // stage filled in.
                switch (item.LockedReason)
                {
                    case ShopItemLockedReason.MinLevel:
                        ErrorMessage = Loca.Get("shop_item_locked_min_level", "level", item.Item.MinLevel.ToString());
                        break;
                    case ShopItemLockedReason.UpgradeRequired:
                        ErrorMessage = Loca.Get("shop_item_locked_upgrade", "upgrade", item.Item.UpgradeStage.ToString());
                        break;
                    case ShopItemLockedReason.NoHouse:
                        ErrorMessage = Loca.Get("shop_item_locked_ho_house");
                        break;
                }
            }
            else
            {
                // For an unlocked item, the check asks whether a single unit can be paid for.
                var balance = GalsaNia.Core.Service.ServiceLocator.Instance.GetService<IBalanceProvider>();
                PaymentFailure failure = balance.HasSufficientBalance(item.Item.Price, 1);

                if (failure != PaymentFailure.None)
                {
                    // The localization key ends with the name of the PaymentFailure member.
                    ErrorMessage = Loca.Get("payment_failure_message_" + failure);
                }
            }
        }
    }
    
    public class ShopItemToolTipConfig : IToolTipConfig
    {
        public ShopItemToolTipConfig(ShopItemViewModel item, BaseToolTipTrigger trigger)
        {
            Item = item;
            Trigger = trigger;
        }
        
        public string PrefabName
        {
            // Names the prefab that ToolTipManager instantiates for this config.
            get { return "ShopItemToolTip"; }
        }
        
        public BaseToolTipTrigger Trigger
        {
            get;
            private set;
        }
        
        public ShopItemViewModel Item
        {
            get;
            set;
        }
    }
    
    public class ShopItemToolTipTrigger : BaseToolTipTrigger
    {
        public ShopItemViewModel Item;

        protected override bool MayTrigger()
        {
            // This is false for rows that ShopWindow.ResetItem has cleared, so recycled rows show
            // no tooltip.
            return Item.Item != null;
        }

        protected override void CreateToolTip(Vector2 position)
        {
            ToolTipManager.Instance.ShowToolTip(new ShopItemToolTipConfig(Item, this), position);
        }
    }
}
