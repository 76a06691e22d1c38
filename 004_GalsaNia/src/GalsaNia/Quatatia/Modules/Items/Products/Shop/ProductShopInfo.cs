/*
 * Holds the shop data parsed for one product template: buy price, sell price, allowed sellers,
 * minimum player level and required villager upgrade stage. Id, Icon and both translations are
 * read through ProductTemplate on every access, so ProductTemplate must be set before any of them
 * is used.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Products.Shop
{
    [Serializable]
    public class ProductShopInfo : IProductTemplateExtension, IShopItem, IExtensionData
    {
        public ProductShopInfo()
        {
            
        }

        #region Implementation of IShopItem

        public MongoId Id
        {
            get { return ProductTemplate.Id; }
        }

        public ShopItemType Type
        {
            get { return ShopItemType.Product; }
        }

        public IBasePrice Price { get; set; }

        public uint SellPrice { get; set; }

        public Sprite Icon
        {
            get { return ProductUtils.GetProductImageSprite(ProductTemplate); }
        }

        public List<string> ValidSellers { get; set; }

        public int MinLevel { get; set; }

        /// <summary>
        /// Zero means no villager upgrade is required; ProductShopInfoHandler.IsLocked checks
        /// sellers only when this is above zero.
        /// </summary>
        public int UpgradeStage { get; set; }

        #endregion

        #region Implementation of IProductTemplateExtension

        public string DescriptionTranslation
        {
            get { return ProductTemplate.DescriptionTranslation; }
        }

        public string Translation
        {
            get { return ProductTemplate.Translation; }
        }

        public IProductTemplate ProductTemplate { get; set; }

        #endregion

        #region Implementation of IExtensionData

        /// <summary>
        /// Backing field for Locked; in this type only the Locked setter writes it.
        /// </summary>
        private bool _locked;

        public bool Locked
        {
            get { return _locked; }
            set { _locked = value; }
        }

        #endregion
    }
}
