/*
 * Bus message carrying the dropped products it was created with, read-only for subscribers.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark
{
    public class DropProductsMessage : MessageBase
    {
        public IEnumerable<DroppedProduct> Products { get; private set; }

        public DropProductsMessage(object sender, IEnumerable<DroppedProduct> products)
            : base(sender)
        {
            Products = products;
        }
    }
}
