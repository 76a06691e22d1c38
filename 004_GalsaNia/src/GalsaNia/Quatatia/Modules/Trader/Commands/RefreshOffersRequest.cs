/*
 * Payment request that re-rolls the trader's offers when executed, under the command name
 * refreshTraderOffers. The price is passed to the base through an as cast, so a price that is not
 * an IBasePrice arrives there as null. ExecuteCommand runs the base payment step before
 * ReRollOffers.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;

using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.Modules.Trader.Commands
{
    public class RefreshOffersRequest : BasePaymentRequest<RefreshOffersRequest>
    {
        private ITraderManager _trader;

        public RefreshOffersRequest(IPrice price, ITraderManager trader)
            : base(price as IBasePrice, 1)
        {
            _trader = trader;
        }
        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();
            
            _trader.ReRollOffers();
        }

        public override void ActionDone(ExecutionBatchResult result)
        {
            base.ActionDone(result);
        }

        public override string CommandName
        {
            get { return "refreshTraderOffers"; }
        }
    }
}
