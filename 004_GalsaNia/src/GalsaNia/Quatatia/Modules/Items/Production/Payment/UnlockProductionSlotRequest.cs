/*
 * Paid request that unlocks a production slot. It charges the slot template's price once, clears
 * Locked after the base payment step and publishes ProductionSlotUnlockedMessage, sending the
 * building, slot and slot template ids.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Items.Production.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;

namespace GalsaNia.Quatatia.Modules.Items.Production.Payment
{
    public class UnlockProductionSlotRequest : BasePaymentRequest<UnlockProductionSlotRequest>
    {
        private IProductionSlot _slot;

        /// <summary>
        /// slot must be non-null, because its template price is read while the base constructor is
        /// called, before the field is set.
        /// </summary>
        public UnlockProductionSlotRequest(IProductionSlot slot) : base(slot.Template.Price, 1)
        {
            _slot = slot;
        }

        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();
            _slot.Locked = false;
            _messageBus.Publish(new ProductionSlotUnlockedMessage(this, _slot));
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            data.Add("building_instance_id", _slot.BuildingInstanceId);
            data.Add("slot_id", _slot.Id);
            // ProductionSlotId goes under the slot_template_id key, separate from the instance Id
            // sent above.
            data.Add("slot_template_id", _slot.ProductionSlotId);
        }

        public override string CommandName
        {
            get { return "unlockProductionSlot"; }
        }
    }
}
