/*
 * Paid request that finishes a running production at once. After the base payment step it moves
 * the slot's completion time to now and publishes ProductionAcceleratedMessage. Its payload adds
 * the building and slot ids to the base data.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Items.Production.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;

namespace GalsaNia.Quatatia.Modules.Items.Production.Payment
{
    public class FinishProductionRequest : BasePaymentRequest<FinishProductionRequest>
    {
        public const string BUY_OPTION = "finish_production_base";
        
        private IProductionSlot _slot;

        /// <summary>
        /// The caller supplies the price, and an amount of 1 is passed to the base request.
        /// </summary>
        public FinishProductionRequest(IPrice price, IProductionSlot slot) : base(price, 1)
        {
            _slot = slot;
        }

        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();
            
            // Only the completion time changes. The conversion and quantity stay, so
            // CollectProductsForSlotCommand can still read them to grant XP and then reset the
            // slot.
            _slot.CompletionTime = EpochTime.NOW();
            _messageBus.Publish(new ProductionAcceleratedMessage(this));
        }
        
        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            data.Add("building_instance_id", _slot.BuildingInstanceId);
            data.Add("slot_id", _slot.Id);
        }

        public override string CommandName
        {
            get { return "buyFinishProduction"; }
        }
    }
}
