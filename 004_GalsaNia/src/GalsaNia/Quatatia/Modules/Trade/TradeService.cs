/*
 * Client for the remote "trade" service, with one typed call object per remote method, named by
 * the string passed to its constructor. Each public method creates a message, lets the matching
 * call object fill it (with the offer id where the method takes one) and queues it on the remote
 * services. Replies arrive through the call object's OnComplete event, which BaseTradeManager
 * subscribes to. GetInserPriceResponse is the shape of the insert price reply: the price, plus the
 * identifier passed on in InsertPriceReceivedMessage.
 */
using GalsaNia.Quatatia.WebServices;

using GalsaNia.Core.Messages;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Modules.Trade.Messages;

using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Trade
{
    public class TradeService : BaseService
    {
        /// <summary>
        /// These fields are public so listeners can attach to OnComplete; each type argument is the
        /// form in which that call's reply is handed to them.
        /// </summary>
        public UpJsonCall<JToken> getTradeSlots;
        public UpJsonCall<JToken> cancelOffer;
        public UpJsonCall<JToken> getOffers;
        public UpJsonCall<GetInserPriceResponse> getInsertPrice;
        public UpJsonCall<JToken> declineOffer;

        public TradeService(IRemoteServices remoting)
            : base(remoting, "trade")
        {
            this.getTradeSlots = new UpJsonCall<JToken>(this, "getTradeSlots");
            this.cancelOffer = new UpJsonCall<JToken>(this, "cancelOffer");
            this.getOffers = new UpJsonCall<JToken>(this, "getOffers");
            this.getInsertPrice = new UpJsonCall<GetInserPriceResponse>(this, "getInsertPrice");
            this.declineOffer = new UpJsonCall<JToken>(this, "declineOffer");
        }

        public void GetTradeSlots()
        {
            var message = base.RemoteServices.CreateMessage();
            getTradeSlots.PrepareMessage(message);
            base.RemoteServices.QueueMessage(getTradeSlots, message);
        }

        public void CancelOffer(int offerId)
        {
            var message = base.RemoteServices.CreateMessage();
            cancelOffer.PrepareMessage(message, offerId);
            base.RemoteServices.QueueMessage(cancelOffer, message);
        }

        public void GetOffers()
        {
            var message = base.RemoteServices.CreateMessage();
            getOffers.PrepareMessage(message);
            base.RemoteServices.QueueMessage(getOffers, message);
        }
        public void GetInserPrice()
        {
            var message = base.RemoteServices.CreateMessage();
            getInsertPrice.PrepareMessage(message);
            base.RemoteServices.QueueMessage(getInsertPrice, message);
        }
        public void DeclineOffer(int offerId)
        {
            var message = base.RemoteServices.CreateMessage();
            declineOffer.PrepareMessage(message, offerId);
            base.RemoteServices.QueueMessage(declineOffer, message);
        }

    }
    public class GetInserPriceResponse
    {
        public GetInserPriceResponse()
        {
        }
        public VOPrice Price { get; set; }
        public string Identifier { get; set; }
    }
}
