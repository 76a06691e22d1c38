/*
 * Keeps the client's lists of trade slots and trade offers in step with the server, and asks the
 * user to confirm before an offer is cancelled or declined. Public methods queue requests on
 * TradeService. The replies come back through the service calls' OnComplete events, which
 * InitializeSelf subscribes and DeInitializeSelf removes, so replies are handled only while the
 * manager is initialized. Each handler rebuilds its list or reacts to the reply, then publishes a
 * bus message so views can refresh. Subclasses fill in the type-specific parts of each slot and
 * offer from the raw JSON through the abstract hooks.
 */
using System;
using System.Collections.Generic;

using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Trade.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Messages;

using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Trade
{
    public abstract class BaseTradeManager<TTradable> : InitializableService, ITradeManager<TTradable> where TTradable : ITradable
    {
        private TradeService _service;
        private List<VOTradeSlot<TTradable>> _tradeSlots;
        protected IPaymentManager _payment;
        private List<VOTradeOffer<TTradable>> _offers;
        /// <summary>
        /// Holds the id of the offer waiting for a yes in the cancel or decline popup. Both popups
        /// share this field, so a later DeclineOffer or CancelOffer call replaces the id that an
        /// earlier, still open popup will send.
        /// </summary>
        private int _offerId;
        protected abstract Type GetTradeNotificationType();
        /// <summary>
        /// Called for every slot after generic deserialization and before Offer.Id is set from
        /// trade_offer_id.
        /// </summary>
        protected abstract void AppendTradeSlotInfos(JToken data, VOTradeSlot<TTradable> slot);
        /// <summary>
        /// Receives the whole cancelOffer response, and only when that response reports success.
        /// </summary>
        protected abstract void RestoreTradeOffer(JToken data);
        protected abstract void AppendTradeOfferInfos(JToken data, VOTradeOffer<TTradable> offer);


        public BaseTradeManager(TradeService service, IMessageBus bus, IPaymentManager payment) : base(bus)
        {
            _service = service;
            _payment = payment;
        }

        protected override void InitializeSelf()
        {
            // These handlers must be attached before any refresh or confirm call, because results
            // reach this manager only through these events.
            _service.getTradeSlots.OnComplete += getTradeSlotsOnComplete;
            _service.cancelOffer.OnComplete += cancelOffer_OnComplete;
            _service.getOffers.OnComplete += getOffers_OnComplete;
            _service.getInsertPrice.OnComplete += getInsertPrice_OnComplete;
            _service.declineOffer.OnComplete += declineOffer_OnComplete;
        }

        protected override void DeInitializeSelf()
        {
            _service.getTradeSlots.OnComplete -= getTradeSlotsOnComplete;
            _service.cancelOffer.OnComplete -= cancelOffer_OnComplete;
            _service.getOffers.OnComplete -= getOffers_OnComplete;
            _service.getInsertPrice.OnComplete -= getInsertPrice_OnComplete;
            _service.declineOffer.OnComplete -= declineOffer_OnComplete;
        }

        /// <summary>
        /// Both lists are null until the first matching reply arrives, and each reply replaces the
        /// whole list instead of merging into it.
        /// </summary>
        public IEnumerable<VOTradeSlot<TTradable>> TradeSlots { get { return this._tradeSlots; } }
        public IEnumerable<VOTradeOffer<TTradable>> Offers { get { return this._offers; } }

        public void RefreshTradeSlots()
        {
            this._service.GetTradeSlots();
        }

        public void RefreshOffers()
        {
            this._service.GetOffers();
        }

        public void Trade(TTradable offer, TTradable request,
            IPrice insertPrice, string slotType, bool randomTrade, IFriend friend)
        {
        }

        public void AcceptOffer(VOTradeOffer<TTradable> offer, IPrice insertPrice, string slotType)
        {
        }

        public void DeclineOffer(VOTradeOffer<TTradable> offer)
        {
            _offerId = offer.Id;

            // Yes sends the decline for _offerId as it stands when clicked. No has no callback, so
            // dismissing the popup leaves the offer untouched.
            var declineConfirmation = new NotificationConfig(typeof(StandardNotification), new NotificationButton(
                    Loca.Get("alert_button_yes"), OnDeclineConfirmed, NotificationButtonType.Blue),
                        new NotificationButton(
                    Loca.Get("alert_button_no"), null, NotificationButtonType.Blue), new StandardNotificationData
                {
                    Title = Loca.Get("trade_decline_offer_confirm_headline"),
                    Content = Loca.Get("trade_decline_offer_confirm"),
                    Icon = "fehlt"
                });
            _bus.Publish(new ShowPopupMessage(this, declineConfirmation));
        }

        private void OnDeclineConfirmed(INotification notification)
        {
            _service.DeclineOffer(this._offerId);
        }

        /// <summary>
        /// Get the costs to create a personal offer
        /// </summary>
        public void GetInsertPrice()
        {
            _service.GetInserPrice();
        }

        /// <summary>
        /// Decline an offer that you send to another player.
        /// </summary>
        /// <param name="offerId"></param>
        public void CancelOffer(int offerId)
        {
            // The id is stored in the field because the confirm callback receives only the
            // notification, not the id.
            _offerId = offerId;
            var cancelConfirmation = new NotificationConfig(typeof(StandardNotification), new NotificationButton(
              Loca.Get("alert_button_yes"), onCancelConfirmed, NotificationButtonType.Blue), new NotificationButton(
                  Loca.Get("alert_button_no"), null, NotificationButtonType.Blue), new StandardNotificationData
                  {
                      Title = Loca.Get("trade_cancel_offer_confirm_headline"),
                      Content = Loca.Get("trade_cancel_offer_confirm_text"),
                      Icon = "fehlt"
                  });
            _bus.Publish(new ShowPopupMessage(this, cancelConfirmation));
        }
     
        private void onCancelConfirmed(INotification notification)
        {
            _service.CancelOffer(_offerId);
        }

        private void getTradeSlotsOnComplete(JToken response)
        {
            // A new list is built for each reply, and the response is enumerated as an array with
            // one element per slot.
            _tradeSlots = new List<VOTradeSlot<TTradable>>();

            foreach (JToken jsonElement in response)
            {
                VOTradeSlot<TTradable> tradeSlot = RemoteServices.Converter.DeserializeObject<VOTradeSlot<TTradable>>(
                    jsonElement.ToString(Newtonsoft.Json.Formatting.None));

                AppendTradeSlotInfos(jsonElement, tradeSlot);
               
                if (tradeSlot.Offer!=null)
                {
                    // A slot's offer id comes from the slot element's trade_offer_id field, not
                    // from the nested offer object.
                    tradeSlot.Offer.Id = jsonElement.Value<int>("trade_offer_id");
                }
              
                _tradeSlots.Add(tradeSlot);
                
            }
            _bus.Publish(new TradeSlotsChangedMessage(this));
        }

        private void cancelOffer_OnComplete(JToken response)
        {
            // When success is false, nothing is restored and no message is published.
            if (response.Value<bool>("success"))
            {
                RestoreTradeOffer(response);

                _bus.Publish(new TradeOfferCanceledMessage(this));
            }
        }

        private void getOffers_OnComplete(JToken data)
        {
            _offers = new List<VOTradeOffer<TTradable>>();

            foreach (JToken jsonElement in data)
            {
                VOTradeOffer<TTradable> tradeOffer = RemoteServices.Converter.DeserializeObject<VOTradeOffer<TTradable>>(
                    jsonElement.ToString(Newtonsoft.Json.Formatting.None));

                // The hook runs before the offer is added, so the list and the following
                // TradeOffersChangedMessage see completed offers.
                AppendTradeOfferInfos(jsonElement, tradeOffer);
                this._offers.Add(tradeOffer);
            }
            _bus.Publish(new TradeOffersChangedMessage(this));

        }
       
        /// <summary>
        /// Passes the price and its identifier on unchanged, since the call wrapper has already
        /// deserialized the reply.
        /// </summary>
        private void getInsertPrice_OnComplete(GetInserPriceResponse response)
        {
            _bus.Publish(new InsertPriceReceivedMessage(this, response.Identifier, response.Price));
        }
        private void declineOffer_OnComplete(JToken response)
        {
            // This message is published without inspecting the response, unlike the cancel
            // handler, which checks success.
            _bus.Publish(new TradeOfferDeclinedMessage(this));
        }
    }
}
