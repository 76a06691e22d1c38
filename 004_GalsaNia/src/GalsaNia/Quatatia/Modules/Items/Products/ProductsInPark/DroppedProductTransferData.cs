/*
 * Payload form of a dropped product: the same id, amount, product id and cell fields under the
 * same JSON keys as DroppedProduct, without the token or the cell lookup.
 */
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Mongo;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark
{
    public class DroppedProductTransferData
    {
        public DroppedProductTransferData()
        {
        }

        [JsonProperty("_id")]
        public MongoId Id { get; set; }

        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("product_id")]
        public string ProductId { get; set; }

        [JsonProperty("cell_x")]
        public int CellX { get; set; }

        [JsonProperty("cell_y")]
        public int CellY { get; set; }

        [JsonProperty("cell_z")]
        public int CellZ { get; set; }
    }
}
