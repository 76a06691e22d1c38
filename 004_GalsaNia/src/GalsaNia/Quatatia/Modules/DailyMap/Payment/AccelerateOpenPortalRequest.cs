/*
 * A payment request that opens the daily map portal at once in return for a price, and counts each
 * use in the portal_accelerated statistic.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.DailyMap.Payment
{
    public class AccelerateOpenPortalRequest : BasePaymentRequest<AccelerateOpenPortalRequest>
    {
        public const string BUY_OPTION = "accelerate_open_portal_base";
        IDailyMapManager _dailyMapManager;

        public AccelerateOpenPortalRequest(IPrice price, IDailyMapManager dailyMapManager)
            : base(price, 1) {
            _dailyMapManager = dailyMapManager;
        }

        protected override void ExecuteCommand() {
            // The base payment step runs first; then OpenPortal publishes PortalOpenedMessage.
            base.ExecuteCommand();

            _dailyMapManager.OpenPortal();

            _statistics.IncrementStat("portal_accelerated", 1);
        }

        protected override void AddTransferData(Dictionary<string, object> data) {
            base.AddTransferData(data);
        }

        public override string CommandName { get { return "accelerateOpenPortal"; } }
    }
}
