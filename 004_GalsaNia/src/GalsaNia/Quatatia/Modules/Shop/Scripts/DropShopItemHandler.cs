/*
 * Drop target that accepts any shop item. It forwards the item to the method named by Action on
 * this object and its ancestors.
 */
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Modules.Items.Products.Shop;
using GalsaNia.Quatatia.Services;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace GalsaNia.Quatatia.Modules.Shop.Scripts
{
    public class DropShopItemHandler : DropHandler<IShopItem>
    {

        protected override bool MayDrop(IShopItem item)
        {
            return true;
        }

        protected override void InternalDrop(IShopItem item)
        {
            // Without an Action name, the drop has no effect.
            if (Action != null)
                SendMessageUpwards(Action, item);
        }
    }
}
