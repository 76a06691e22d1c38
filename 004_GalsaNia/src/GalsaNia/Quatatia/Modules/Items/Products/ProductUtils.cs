/*
 * Builds localization keys for product names and descriptions and loads product icon sprites from
 * Resources. Each sprite is cached by product id in a static dictionary that lasts for the whole
 * process. Both sprite entry points end in GetSprite; the string overload first resolves the
 * template through the product manager.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Services;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    public static class ProductUtils
    {
        //Dictionary is better than a simple one entry cash
        private static Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

        public static string GetTranslation(string productId)
        {
            // Example: product id "wood" gives the key "product_wood_product_name".
            return Loca.Get("product_" + productId + "_product_name");
        }

        public static string GetDescriptionTranslation(string productId)
        {
            return Loca.Get("product_" + productId + "_info_text");
        }

        public static Sprite GetProductImageSprite(this IProductTemplate product)
        {
            return GetSprite(product);
        }

        public static Sprite GetProductImageSprite(this string productId)
        {
            IProductTemplate template = ServiceLocator.Instance.GetService<IProductManager>().GetTemplate(productId);
            // An unknown id throws here instead of reaching the sprite load.
            if (template == null)
            {
                throw new Exception("There exists no IProductTemplate for:" + productId);
            }

            return GetSprite(template);
        }

        private static Sprite GetSprite(IProductTemplate product)
        {
            //Retreive from cash
            Sprite newSprite;
            // Keyed by product id although the path uses the skin; a null from Resources.Load is
            // cached too, so a missing sprite is not loaded again.
            if (_sprites.TryGetValue(product.Id, out newSprite))
            {
                return newSprite;
            }
            //If it isn't in the cash create it and add to Dictionary
            newSprite = Resources.Load<Sprite>("Sprites/Icons/UI/" + product.Skin);
            _sprites.Add(product.Id, newSprite);
            //Return the newly read item as well
            return newSprite;
        }
    }
}
