/*
 * One incoming product entry: the template, how many units and the raw token with its id.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mailbox;
using GalsaNia.Quatatia.Modules.Shop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Inventory
{
    public class ProductToAdd
    {
        public string ProductId;

        /// <summary>
        /// May exceed the template's MaxStack; the inventory-full popup splits it into stacks.
        /// </summary>
        public int Count;

        public JObject Token;

        public IProductTemplate Product;
    }
}
