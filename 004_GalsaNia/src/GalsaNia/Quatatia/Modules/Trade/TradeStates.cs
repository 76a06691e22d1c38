/*
 * Names the lowercase string values of a trade offer's state: new, accepted and canceled.
 */
namespace GalsaNia.Quatatia.Modules.Trade
{
    public class TradeStates
    {
        public const string STATE_NEW = "new";
        public const string STATE_ACCEPTED = "accepted";
        public const string STATE_CANCELED = "canceled";

        public TradeStates()
        {
        }

    }
}
