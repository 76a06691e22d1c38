/*
 * Warehouse inventory that records bought expansion space and prices the next expansion. The price
 * is a base buy option from the payment manager plus a per-step amount from the game constants.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using Newtonsoft.Json.Linq;
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Items.Products.Convertibles;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Items.Products.Shop;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using GalsaNia.Quatatia.Modules.Animals.Production;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    public class VOWarehouse : VOInventory, IWarehouseData
    {
        /// <summary>
        /// Multiplies the per-step price in GetNextUpgradePrice; it stays 0 until JSON supplies
        /// "space_bought".
        /// </summary>
        [JsonProperty("space_bought")]
        public int SpaceBought = 0;
        [JsonProperty("max_space")]
        public int MaxSpace;

        public VOWarehouse() : base() { }

        public IEnumerable<IInventorySlot> GetSlots()
        {
            return Slots;
        }

        public VOPrice GetNextUpgradePrice()
        {
            var basePirce = ServiceLocator.Instance.GetService<IPaymentManager>().GetBuyOption("expand_warehouse_base");
            var price = ServiceLocator.Instance.GetService<IGameConstants>()
                .GetNumber("inventory_premium_slot_level_price");
            // The price grows linearly and keeps the base option's currency: base 50, step 10 and
            // SpaceBought 3 give 50 + 3 * 10 = 80.
            var prizeFromServer = new VOPrice
            {
                Currency = basePirce.Currency,
                Amount = (uint)(basePirce.Amount + SpaceBought * price),
            };

            return prizeFromServer;
        }

    }
}
