/*
 * A product stack lying in the park at a cell, read from JSON with its id, amount, product id and
 * cell coordinates, plus an optional token. It resolves its Cell on demand, serializes itself for
 * ToString, and produces the transfer form used in command payloads, which leaves out the token.
 */
using GalsaNia.Core.Game;
using static GalsaNia.Core.WebServices.RemoteServices;
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark
{
    public class DroppedProduct
    {
        public DroppedProduct()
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

        /// <summary>
        /// Has no JsonProperty, so Json.NET maps it by the default name "Token".
        /// </summary>
        public JObject Token { get; set; }

        public Cell Cell
        {
            get
            {
                return Cell.GetCell(CellX, CellY, CellZ);
            }
        }

        /// <summary>
        /// Compares product and cell but ignores Id and Amount, so two stacks of one product at one
        /// cell match.
        /// </summary>
        public bool MaybeTheSameAs(DroppedProduct other)
        {
            return ProductId == other.ProductId && CellX == other.CellX && CellY == other.CellY && CellZ == other.CellZ;
        }

        public override string ToString()
        {
            return Converter.SerializeObject(this);
        }

        public DroppedProductTransferData GetTransferData()
        {
            return new DroppedProductTransferData
            {
                Id = Id,
                Amount = Amount,
                ProductId = ProductId,
                CellX = CellX,
                CellY = CellY,
                CellZ = CellZ
            };
        }
    }
}
