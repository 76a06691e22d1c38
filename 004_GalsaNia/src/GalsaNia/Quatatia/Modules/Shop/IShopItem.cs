/*
 * Read-only description of a shop item: price, unsigned sell price, level and upgrade
 * requirements, icon, sellers and text. Only Locked has a setter.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Payment;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Shop
{
    public interface IShopItem
    {
        MongoId Id { get; }

        IBasePrice Price { get; }
        uint SellPrice { get; }
        int MinLevel { get; }
        int UpgradeStage { get; }
        ShopItemType Type { get; }
        Sprite Icon { get; }
        List<string> ValidSellers { get; }
        string Translation { get; }
        string DescriptionTranslation { get; }

        bool Locked { get; set; }
    }
}
