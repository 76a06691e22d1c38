/*
 * Backend notification data extended with the offered and requested tradables and a subtitle for
 * each side of the trade.
 */
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Trade
{
    public class TradeBackendNotificationData<TTradable> : BackendNotificationData where TTradable : ITradable
    {
        public TradeBackendNotificationData()
        {
        }

        public TTradable Offer { get; set; }
        public TTradable Request { get; set; }
        public string LeftSubTitle { get; set; }
        public string RightSubTitle { get; set; }
    }
}
