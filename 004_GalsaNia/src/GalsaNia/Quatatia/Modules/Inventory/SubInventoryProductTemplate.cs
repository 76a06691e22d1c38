/*
 * Template data for products that provide a sub-inventory: its slot count and the categories it
 * accepts.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Inventory
{
    [Serializable]
    public class SubInventoryProductTemplate : IProductTemplateExtension
    {
        public IProductTemplate ProductTemplate { get; set; }

        public int Size { get; set; }

        /// <summary>
        /// An empty list puts no limit on categories; VOSubInventory.MayInsert checks this.
        /// </summary>
        public List<ProductCategory> RestrictedCategories { get; set; }
    }
}
