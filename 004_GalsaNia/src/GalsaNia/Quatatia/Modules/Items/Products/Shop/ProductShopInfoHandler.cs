/*
 * Reads the "shop_info" block of a product template's JSON into a ProductShopInfo extension and
 * offers every template carrying one to the shop as a buyable item. The constructor registers with
 * the product manager right away. Shop registration waits for InitializeSelf and is undone in
 * DeInitializeSelf. Purchases go through BuyShopProductCommand. IsLocked decides availability from
 * the player's level and the upgrade stages of the villagers allowed to sell the item.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Modules.Shop.Commands;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using Newtonsoft.Json.Linq;
using UnityEngine;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Items.Products.Shop
{
    public class ProductShopInfoHandler : InitializableService, IProductTemplateExtender, IShopItemProvider
    {
        private IProductManager _productManager;
        private IShopManager _shop;
        private IInstanceManager _instanceManager;
        private IUserLevelProvider _levelProvider;

        public ProductShopInfoHandler(IProductManager productManager, IMessageBus bus, IShopManager shop, IInstanceManager instanceManager, IUserLevelProvider levelProvider) : base(bus)
        {
            _productManager = productManager;
            _shop = shop;
            _instanceManager = instanceManager;
            _levelProvider = levelProvider;
            _productManager.RegisterProductInfoHandler(this);
        }

        protected override void DeInitializeSelf()
        {
            _shop.DeregisterShopItemProvider(this, ShopItemType.Product);
        }

        protected override void InitializeSelf()
        {
            _shop.RegisterShopItemProvider(this, ShopItemType.Product);
            IsInitializedSelf = true;
        }

        #region Implementation of IProductTemplateExtender

        /// <summary>
        /// Adds no per-user data: both user-product overloads return null.
        /// </summary>
        public IUserProductExtension GetExtensionData(IUserProduct product, JToken data)
        {
            return null;
        }

        public IUserProductExtension GetExtensionData(IUserProduct product, IProductTemplate template, JObject token)
        {
            return null;
        }

        /// <summary>
        /// Returns null when the template JSON has no "shop_info" key, so such templates never gain
        /// a ProductShopInfo and GetShopItems skips them.
        /// </summary>
        public IProductTemplateExtension GetExtensionData(IProductTemplate template, JToken data)
        {
            // Get shop info
            if (data["shop_info"] != null)
            {
                JToken sInfo = data["shop_info"];
                JToken validSellers = sInfo["valid_sellers"];
                List<string> vSellers = new List<string>();
                // A missing "valid_sellers" key leaves the seller list empty rather than null.
                if (validSellers != null)
                {
                    foreach (JToken token in validSellers)
                    {
                        vSellers.Add(token.ToString());
                    }
                }
                JsonDotNetConverter converter = new JsonDotNetConverter();
                IBasePrice price;
                // shop_info must contain a "price" key. An array becomes a composite price with
                // Amount 1, and each element is deserialized as its own IBasePrice, so two entries
                // give two Prices. Any other token is deserialized as a single price.
                if (sInfo["price"].Type == JTokenType.Array)
                {
                    VOCompositePrice p = new VOCompositePrice()
                    {
                        Prices = new List<IBasePrice>(),
                        Amount = 1
                    };
                    foreach (JToken token in sInfo["price"])
                    {
                        p.Prices.Add(converter.DeserializeObject<IBasePrice>(token.ToString()));
                    }
                    price = p;
                }
                else
                {
                    price = converter.DeserializeObject<IBasePrice>(sInfo["price"].ToString());
                }

                // Json.NET's Value<T> returns the type's default for a missing key, so an absent
                // sell_price, min_level or upgrade_stage becomes 0.
                ProductShopInfo si = new ProductShopInfo()
                {
                    Price = price,
                    SellPrice = sInfo.Value<uint>("sell_price"),
                    ProductTemplate = template,
                    ValidSellers = vSellers,
                    MinLevel = sInfo.Value<int>("min_level"),
                    UpgradeStage = sInfo.Value<int>("upgrade_stage")
                };

                return si;
            }

            return null;
        }

        #endregion

        #region Implementation of IProductInfoHandler

        public void ProductAmountChanged(VOUserProduct product, int oldCount, int newCount)
        {
            
        }

        #endregion

        #region Implementation of IShopItemProvider

        /// <summary>
        /// Builds a new list on each call from the templates that carry a ProductShopInfo
        /// extension, returning that extension object itself.
        /// </summary>
        public IEnumerable<IShopItem> GetShopItems()
        {
            List<IShopItem> items = new List<IShopItem>();
            foreach (var template in _productManager.GetTemplates())
            {
                if (template.HasExtensionData<ProductShopInfo>())
                {
                    items.Add(template.GetExtensionData<ProductShopInfo>());
                }
            }
            return items;
        }

        public BuyItemCommand GetBuyCommand(IShopItem item, uint amount, string seller,
            IPrice modifiedPrice = null)
        {
            return new BuyShopProductCommand(item, amount, seller, modifiedPrice);
        }

        /// <summary>
        /// A player below MinLevel is locked whatever the upgrade stage. Otherwise, when
        /// UpgradeStage is above 0, the item starts locked and unlocks as soon as one listed
        /// seller's villager has a building module at or above that stage. Example: UpgradeStage 2
        /// with sellers at stages 1 and 3: the first leaves locked true (1 &lt; 2), the second
        /// clears it (3 &lt; 2 is false) and the loop stops. With UpgradeStage 0 and the level met,
        /// the item is unlocked.
        /// </summary>
        public bool IsLocked(IShopItem item)
        {
            bool locked = false;

            // check the users level
            int currentLevel = _levelProvider.Level.Level;
            if (currentLevel < item.MinLevel)
            {
                locked = true;
            }
            // check the villagers upgrading status
            else if (item.UpgradeStage > 0)
            {
                // all the sellers must be at the given upgrade level
                locked = true;
                foreach (string seller in item.ValidSellers)
                {
                    // get the villager with this ID
                    GameEntity villager =
                        _instanceManager.Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS)
                            .FirstOrDefault(e => e.GetModule<VillagerDataProvider>().Template.Id == seller);
                    // this villager has a building module?
                    if (villager != null && villager.HasModule<VillagerBuildingModule>())
                    {
                        VillagerBuildingModule building = villager.GetModule<VillagerBuildingModule>();
                        int upgradeStage = building.GetCurrentUpgradeStage();
                        locked &= upgradeStage < item.UpgradeStage;
                    }
                    
                    if (!locked)
                        break;
                }
            }
            return locked;
        }

        #endregion
    }
}
