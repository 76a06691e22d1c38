/*
 * Paid request that starts production of a conversion in a slot. Its price combines the
 * conversion's own price with one product price per ingredient, all for a single unit. The unit
 * count goes to the base request as the amount. On execution it fills the slot with the
 * conversion, quantity and completion time, counts a start statistic and publishes
 * ProductionStartedMessage.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Items.Production.Messages;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;

namespace GalsaNia.Quatatia.Modules.Items.Production.Payment
{
    public class StartProductionRequest : BasePaymentRequest<StartProductionRequest>
    {
        private IProductionSlot _slot;
        private IProductConversion _conversion;

        public StartProductionRequest(IProductConversion conversion, IProductionSlot slot, uint amount) : 
            base(CreatePrice(conversion), amount)
        {
            _slot = slot;
            _conversion = conversion;
        }

        private static IBasePrice CreatePrice(IProductConversion conversion)
        {
            // The composite amount is 1, so it describes one unit, while the requested count
            // travels separately as the base amount.
            var price = new VOCompositePrice {Amount = 1, Prices = new List<IBasePrice>()};
            price.Prices.Add(conversion.Price);
            foreach (var source in conversion.ProductSources)
            {
                // Ingredients are charged as products; for example, a source needing 2 of a
                // product adds a ProductPrice of 2 for that id.
                price.Prices.Add(new ProductPrice() {ProductId =  source.Product.Id, Amount = (uint)source.Quantity});
            }

            return price;
        }
        
        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();
            
            _slot.ProductConversion = _conversion;
            _slot.ProductConversionId = _conversion.Id;
            _slot.Quantity = (int) _amount;
            // Completion is the duration times the amount from now; for example, a duration of 60
            // for 3 units ends 180 later. CollectProductsForSlotCommand later grants FinishXp
            // times this Quantity.
            _slot.CompletionTime = EpochTime.FromDelta(_conversion.Duration*_amount);
            
            // The key is the conversion id plus "_production_start", raised by one per request
            // whatever the amount.
            _statistics.IncrementStat(_conversion.Id + "_production_start", 1);
            _messageBus.Publish(new ProductionStartedMessage(this, _slot));
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            data.Add("building_instance_id", _slot.BuildingInstanceId);
            data.Add("slot_id", _slot.Id);
            data.Add("conversion_id", _conversion.Id);
            data.Add("amount", _amount);
        }

        public override string CommandName
        {
            get { return "startProduction"; }
        }
    }
}
