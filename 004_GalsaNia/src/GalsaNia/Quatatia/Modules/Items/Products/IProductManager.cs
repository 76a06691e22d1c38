/*
 * Product catalogue and warehouse contract, initialised through IInitializable. Templates are
 * found by id or skin, and counts and missing products are computed from ProductCount lists.
 * CreateUserProduct and InitUserProduct produce user products. Handlers register as
 * IProductTemplateExtender, which turns JSON into template and user product extension data.
 */
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.Modules.Items.Consumables;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;
using GalsaNia.Quatatia.Modules.Loading;
using GalsaNia.Quatatia.User;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    public interface IProductManager : IInitializable
    {
        IWarehouseData GetWarehouse();

        bool HasWarehouseSpace(IEnumerable<ProductCount> productsToAdd);

        void ChangeWarehouseSpace(int amount);

        void RegisterProductInfoHandler(IProductTemplateExtender handler);

        /// <summary>
        /// execute is an Action callback given alongside a uint count and an any flag.
        /// </summary>
        void ValidatePremiumResource(string name, bool any, uint count, System.Action execute);

        IProductTemplate GetTemplate(string templateId);

        IProductTemplate GetTemplateBySkin(string skinName);

        string GetModelForTemplate(string productId);

        IEnumerable<IProductTemplate> GetTemplates();

        int GetProductCount(string templateId);

        IEnumerable<ProductCount> GetMissingProducts(IEnumerable<ProductCount> neededProducts);

        /// <summary>
        /// token defaults to null, the same as in AddItemToSlot.
        /// </summary>
        IUserProduct CreateUserProduct(string productId, JObject token = null);

        void InitUserProduct(VOUserProduct userProduct);
    }
}
