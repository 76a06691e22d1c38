/*
 * Payment request sent under the command name refillEnergy, with the price computed by
 * EnergyManager. When executed, it runs the base command and then refills energy to the maximum.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;

namespace GalsaNia.Quatatia.Modules.Energy.Payment
{
    public class RefillEnergyRequest : BasePaymentRequest<RefillEnergyRequest>
    {
        private IEnergyManager _energyManager;
        public const string BUY_OPTION = "finish_upgrade_base";

        public RefillEnergyRequest(IPrice price, IEnergyManager energyManager) : base(price, 1)
        {
            _energyManager = energyManager;
        }

        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();
            // Runs after the base command, so energy is refilled only if that call returns without
            // throwing.
            _energyManager.RefillEnergy();
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
        }

        public override string CommandName
        {
            get
            {
                return "refillEnergy";
            }
        }
    }
}
