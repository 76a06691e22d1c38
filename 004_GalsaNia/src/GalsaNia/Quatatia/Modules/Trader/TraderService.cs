/*
 * Wraps the backend "trader" service around a single JSON call, getTradesAndOffers, whose
 * OnComplete and OnError events TraderManager subscribes to. GetTradesAndOffers creates a message,
 * lets the call prepare it and queues it on the remote services, so the result arrives later
 * through those events.
 */
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Trader.DataTransfer;


namespace GalsaNia.Quatatia.Modules.Trader
{
    public class TraderService : BaseService
    {
        public readonly GalsaNia.Quatatia.WebServices.UpJsonCall<GetTradesAndOffersResponse> getTradesAndOffers;

        public TraderService(IRemoteServices remoting)
            : base(remoting, "trader")
        {
            getTradesAndOffers = new GalsaNia.Quatatia.WebServices.UpJsonCall<GetTradesAndOffersResponse>(this, "getTradesAndOffers");
        }

        public void GetTradesAndOffers()
        {
            WebMessage message = this.RemoteServices.CreateMessage();

            getTradesAndOffers.PrepareMessage(message);

            this.RemoteServices.QueueMessage(getTradesAndOffers, message);
        }
    }
}
