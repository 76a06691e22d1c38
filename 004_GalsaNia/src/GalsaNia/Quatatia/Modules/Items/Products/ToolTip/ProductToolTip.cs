/*
 * Fills the product tooltip view from a ProductToolTipConfig. Title and description come from the
 * template's translations. Tool templates add lines for durability, amount bonus and power. The
 * shop price is shown when the template has an IShopItem extension, and a consumable shows the
 * energy it grants. Each UI reference is null-checked before use, so a prefab may leave Title,
 * Description, Price or EnergyContainer unassigned.
 */
using System.Linq;
using GalsaNia.Quatatia.Modules.Items.Consumables;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products.Shop;
using GalsaNia.Quatatia.Modules.Items.Products.ToolTip;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Items.Products.ToolTip
{
    public class ProductToolTip : BaseToolTipView<ProductToolTipConfig>
    {
        public Text Title;
        public Text Description;
        public PriceDisplayConfig Price;
        public GameObject EnergyContainer;
        public Text EnergyText;

        protected override void OnAwake()
        {
            base.OnAwake();
        }

        public override void SetData(ProductToolTipConfig data)
        {
            if (Title != null)
            {
                Title.text = data.Product.Translation;
            }

            if (Description != null)
            {
                Description.text = data.Product.DescriptionTranslation;

                if (data.Product.HasExtensionData<VOToolTemplate>())
                {
                    VOToolTemplate toolTemplate = data.Product.GetExtensionData<VOToolTemplate>();
                    // Each line is appended after a newline to the translated description, using a
                    // localisation key with one placeholder filled from the tool template's value.
                    Description.text += "\n" + Loca.Get("tt_product_durability",
                                            new string[] {"durability", toolTemplate.Durability.ToString()});
                    Description.text += "\n" + Loca.Get("tt_product_amount_bonus",
                                            new string[] {"bonus", toolTemplate.AmountFactor.ToString()});
                    Description.text += "\n" + Loca.Get("tt_product_power",
                                            new string[] {"power", toolTemplate.Power.ToString()});
                }
            }
            if (Price != null && data.Product.HasExtensionData<IShopItem>())
            {
                Price.Price = data.Product.GetExtensionData<IShopItem>().Price;
            }

            // Energy is computed even when EnergyContainer is unassigned; EnergyText is touched
            // only while the container exists and energy is positive.
            int energy = GetEnergy(data.Product);
            if (EnergyContainer != null)
            {
                // Zero or negative energy hides the container, which covers every product that is
                // not a consumable.
                if (energy > 0)
                {
                    EnergyContainer.SetActiveWithCheck(true);
                    EnergyText.text = energy.ToString();
                }
                else
                {
                    EnergyContainer.SetActiveWithCheck(false);
                }
            }
        }

        /// <summary>
        /// Returns the gain of the first AddEnergyAction among the consumable's effects, ignoring
        /// any later ones. A product without an IConsumable extension, or without such an effect,
        /// gives 0.
        /// </summary>
        private int GetEnergy(IProductTemplate product)
        {
            if (product.HasExtensionData<IConsumable>())
            {
                var consumable = product.GetExtensionData<IConsumable>();
                var addEnergyAction =
                    consumable.Effects.FirstOrDefault(e => e is AddEnergyAction) as AddEnergyAction;
                if (addEnergyAction != null)
                {
                    return addEnergyAction.EnergyGain;
                }
            }
            return 0;
        }
    }
}
