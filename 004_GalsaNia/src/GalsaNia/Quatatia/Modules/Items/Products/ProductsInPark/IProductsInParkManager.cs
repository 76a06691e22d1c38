/*
 * Drops an amount of a product at a three-part cell, with an optional JObject token and forced
 * MongoId, returning the DroppedProduct.
 */
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark
{
    public interface IProductsInParkManager
    {
        DroppedProduct DropProduct(string productId, int amount, int cellX, int cellY, int cellZ, JObject token = null, MongoId forcedId = null);
    }
}
