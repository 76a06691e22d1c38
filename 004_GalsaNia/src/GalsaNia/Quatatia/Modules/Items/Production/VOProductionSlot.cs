/*
 * Holds the client state of one production slot in a building, created from a slot template and
 * serialised with JSON field names. Three values are derived from CompletionTime,
 * ProductConversion and Quantity: whether the slot can start work, what speeding it up costs, and
 * whether the player owns enough inputs. These read game constants and product counts through the
 * service locator.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Items.Production
{
    public class VOProductionSlot : IProduction, IProductionSlot
    {
        public VOProductionSlot()
        {
        }

        public VOProductionSlot(VOProductionSlotTemplate template, string buildingInstanceId)
        {
            // Each slot gets a fresh id of its own, while ProductionSlotId keeps the template's id
            // and Locked starts from the template.
            Id = MongoId.CreateNew();
            ProductionSlotId = template.Id;
            Locked = template.Locked;
            Template = template;
            BuildingInstanceId = buildingInstanceId;
        }

        [JsonProperty("_id")]
        public MongoId Id { get; set; }

        [JsonProperty("building_instance_id")]
        public string BuildingInstanceId { get; set; }
        [JsonProperty("production_slot_id")]
        public MongoId ProductionSlotId { get; set; }
        [JsonProperty("product_conversion_id")]
        public MongoId ProductConversionId { get; set; }
        public int Quantity { get; set; }
        [JsonProperty("completion_time")]
        public EpochTime CompletionTime { get; set; }
        public bool Locked { get; set; }

        public VOProductionSlotTemplate Template { get; set; }
        public IProductConversion ProductConversion { get; set; }

        public bool MayProduce
        {
            get
            {
                // A null completion time means no production is running.
                return CompletionTime == null;
            }
        }

        public IPrice GetAcceleratePrice(IPrice basePrice)
        {
            // A running slot is priced by its remaining seconds and an idle one by the
            // conversion's full duration, which needs ProductConversion to be set.
            var duration = CompletionTime != null ? CompletionTime.GetRemainingSeconds() : ProductConversion.Duration;
            // The base amount, this constant and the duration go to Calculations.Price; the base
            // currency is kept on the result.
            var divider = ServiceLocator.Instance.GetService<IGameConstants>().GetNumber("accelerate_production_price");
            var price = Calculations.Price(basePrice.Amount, divider, duration);

            return new VOPrice() { Currency = basePrice.Currency, Amount = price };
        }

        public bool HasAllResources {
            get {
                // With no conversion assigned there is nothing to check, so the slot counts as
                // supplied.
                if (ProductConversion != null) {
                    foreach (var prodConvEntry in ProductConversion.ProductSources) {
                        var count = ServiceLocator.Instance.GetService<IProductManager>().GetProductCount((string)prodConvEntry.Product.Id);
                        // Each source is needed once per unit of Quantity: a source of 2 with
                        // Quantity 3 needs 6 in stock, so holding 5 returns false.
                        if (count < prodConvEntry.Quantity * Quantity) {
                            return false;
                        }
                    }
                }
                return true;
            }
        }
    }
}
