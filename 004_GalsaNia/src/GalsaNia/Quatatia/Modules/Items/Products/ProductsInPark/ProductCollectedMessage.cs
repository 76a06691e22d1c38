/*
 * Bus message naming the dropped product that was collected; its amount has already been reduced
 * by the pickup.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark
{
    public class ProductCollectedMessage : MessageBase
    {
        public ProductCollectedMessage(object sender, DroppedProduct product)
            : base(sender)
        {
            Product = product;
        }

        public DroppedProduct Product { get; private set; }
    }
}
