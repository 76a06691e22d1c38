/*
 * Supplies catchable data for product templates. At construction it registers itself with the
 * product manager as a product info handler. For a template whose categories include catchable,
 * GetExtensionData builds a VOCatchableTemplate from the template's "catchable_info" JSON object.
 * The user-product hooks return null or do nothing, and initialization finishes at once.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.Items.Products;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Fishing
{
    public class CatchableManager : InitializableService, ICatchableManager, IProductTemplateExtender
    {
        public CatchableManager(IMessageBus messageBus, IProductManager productManager)
            : base(messageBus)
        {
            productManager.RegisterProductInfoHandler(this);
        }

        public IUserProductExtension GetExtensionData(IUserProduct product, IProductTemplate template, Newtonsoft.Json.Linq.JObject token) { return null; }
        public IUserProductExtension GetExtensionData(IUserProduct product, Newtonsoft.Json.Linq.JToken data) { return null; }
        /// <summary>
        /// The template data must hold a catchable_info object with catch_chance, rarity, xp_gain
        /// and durability_loss. If that object is missing, the JToken indexer yields null and
        /// reading its fields throws, rather than the method returning null.
        /// </summary>
        public IProductTemplateExtension GetExtensionData(IProductTemplate template, JToken data)
        {
            if (ValidateCategories(template.Categories))
            {
                JToken i = data["catchable_info"];
                return new VOCatchableTemplate()
                {
                    ProductTemplate = template,
                    chance = i["catch_chance"].Value<float>(),
                    rarity = EnumConverter<CatchableRarity>.Convert(i["rarity"].ToString(), true),
                    durability_loss = i["durability_loss"].Value<int>(),
                    xp_gain = i["xp_gain"].Value<int>()
                };
            }
            return null;
        }

        /// <summary>
        /// A null category list counts as not catchable, so such templates get no extension.
        /// </summary>
        private bool ValidateCategories(System.Collections.Generic.IEnumerable<ProductCategory> categories)
        {
            return categories != null && categories.Contains(ProductCategory.catchable);
        }


        public void ProductAmountChanged(VOUserProduct product, int oldCount, int newCount) { }

        protected override void DeInitializeSelf() { }

        /// <summary>
        /// There is nothing to load, so the service marks itself initialized straight away.
        /// </summary>
        protected override void InitializeSelf()
        {
            //do nothing and return asap
            IsInitializedSelf = true;
        }
    }
}
