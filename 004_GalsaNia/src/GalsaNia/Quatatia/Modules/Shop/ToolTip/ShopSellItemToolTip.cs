/*
 * Tooltip for an item offered for sale. It takes title and description from the wrapped shop item,
 * but the price from the view model's SellPrice instead of the item's buy price. Energy is
 * resolved in the same way as for the buy tooltip. No error message is set here.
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

    public class ShopSellItemToolTip : BaseToolTipView<ShopSellItemToolTipConfig>, IBasicToolTipInfoProvider
    {
        public BasicToolTipInfo InfoDisplay;
        
        #region IBasicToolTipInfoProvider

        public string Title { get; set; }

        public string Description { get; set; }

        public string ErrorMessage { get; set; }
        
        public IBasePrice Price { get; set; }
        
        public int Energy { get; set; }

        #endregion

        public override void SetData(ShopSellItemToolTipConfig data)
        {
            var item = data.Item.Item.ShopItem;
            Title = item.Translation;
            Description = item.DescriptionTranslation;
            // SellPrice is shown rather than item.Price, so the player sees what the sale returns.
            Price = data.Item.SellPrice;
            if (data.Item.Item.ShopItem is ProductShopInfo)
            {
                SetEnergy(((ProductShopInfo) data.Item.Item.ShopItem).ProductTemplate);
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
                // Only the first AddEnergyAction counts. Items with no consumable data, or no such
                // effect, show zero.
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
    }
    
    public class ShopSellItemToolTipConfig : IToolTipConfig
    {
        public ShopSellItemToolTipConfig(ShopSellItemViewModel item, BaseToolTipTrigger trigger)
        {
            Item = item;
            Trigger = trigger;
        }
        
        public string PrefabName
        {
            // Picks a prefab separate from the buy tooltip's.
            get { return "ShopSellItemToolTip"; }
        }
        
        public BaseToolTipTrigger Trigger
        {
            get;
            private set;
        }
        
        public ShopSellItemViewModel Item
        {
            get;
            set;
        }
    }
    
    public class ShopSellItemToolTipTrigger : BaseToolTipTrigger
    {
        public ShopSellItemViewModel Item;

        protected override bool MayTrigger()
        {
            // Only the view model itself is checked for null, not its inner item.
            return Item != null;
        }

        protected override void CreateToolTip(Vector2 position)
        {
            ToolTipManager.Instance.ShowToolTip(new ShopSellItemToolTipConfig(Item, this), position);
        }
    }
    
}
