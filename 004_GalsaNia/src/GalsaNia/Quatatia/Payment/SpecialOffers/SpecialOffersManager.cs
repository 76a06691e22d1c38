/*
 * Owns the active special offers and their templates. Templates arrive through the template
 * request from GetRequest. Active offers come from user data or from the add and remove methods,
 * and each change publishes SpecialOffersChangedMessage with the same live list, which the button
 * and popup consume. Template lookups assume the templates were delivered first. Buying builds a
 * request from the template's base price and runs it through the payment manager only after the
 * user confirms.
 */
using System ;
using System.Collections.Generic ;
using System.Linq ;
using GalsaNia;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Notifications ;
using GalsaNia.Quatatia.Modules.Templates ;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Triggers.Actions ;
using GalsaNia.Quatatia.Modules.Notifications.Messages ;
using GalsaNia.Quatatia.User.Messages;
using Alvario.Modules.Payment;

namespace GalsaNia.Quatatia.Payment.SpecialOffers
{
    public class SpecialOffersManager : InitializableService, ITemplateRequester, ISpecialOffersManager
    {
        /// <summary>
        /// Set only by HandlePrototypes and null before then, so GetTemplate, AddSpecialOffer and
        /// the deprecation check throw if called earlier.
        /// </summary>
        private List<VOSpecialOfferTemplate> _templates;
        /// <summary>
        /// Passed by reference in every change message and returned by GetActiveSpecialOffers, so
        /// receivers hold this exact list.
        /// </summary>
        private List<VOSpecialOffer> _activeSpecialOffers;
        private IPaymentManager _paymentManager;
       
        public SpecialOffersManager(IMessageBus messageBus, IPaymentManager paymentManager) : base(messageBus)
        {
            _paymentManager = paymentManager;
            _activeSpecialOffers = new List<VOSpecialOffer>();
            _bus.Subscribe<UserDataReceivedMessage>(OnUserReceived);
            
        }

        public IEnumerable<VOSpecialOfferTemplate> Templates { get { return _templates; } }

        private void OnUserReceived(UserDataReceivedMessage msg)
        {
            // Replaces the list with the user data's own instance, so later Add, Remove or Clear
            // calls change that instance.
            _activeSpecialOffers = msg.UserData.SpecialOffers;
            _bus.Publish<SpecialOffersChangedMessage>(new SpecialOffersChangedMessage(this, _activeSpecialOffers));
            // Runs after the publish, so listeners first see deprecated offers, and any removal
            // follows through the command.
            CheckForDeprecation();
        }

        private void CheckForDeprecation() {
            List<VOSpecialOffer> deprecatedOffers = new List<VOSpecialOffer>();
            foreach (var offer in _activeSpecialOffers)
            {
                VOSpecialOfferTemplate template = GetTemplate((string)offer.Id);
                // An offer with no loaded template makes this read throw, so every active offer
                // needs its template.
                if (template.PackageType == PaymentItemCategory.deprecated) {
                    deprecatedOffers.Add(offer);
                }
            }

            if (deprecatedOffers.Count > 0)
            {
                var specialOfferExpiredCommand = new SpecialOfferExpiredCommand(deprecatedOffers, this);
                specialOfferExpiredCommand.Execute();
            }
        }

        public void AddSpecialOffers(List<VOSpecialOffer> specialOffers)
        {
            // Replaces the whole set by clearing and then copying, with a single publish.
            _activeSpecialOffers.Clear();
            _activeSpecialOffers.AddRange(specialOffers);
            _bus.Publish<SpecialOffersChangedMessage>(new SpecialOffersChangedMessage(this, _activeSpecialOffers));
        }

        public void AddSpecialOffer(string specialOfferId)
        {
            var specialOffer = _templates.FirstOrDefault(each => each.Id == specialOfferId);
            // The expiration is built from the template's Duration, and the type is copied from
            // PackageType. An unknown id leaves specialOffer null and throws here.
            _activeSpecialOffers.Add(new VOSpecialOffer
            {
                Id = specialOffer.Id,
                OfferExpirationTime = EpochTime.FromDelta(specialOffer.Duration),
                OfferType = specialOffer.PackageType
                
            });
            _bus.Publish<SpecialOffersChangedMessage>(new SpecialOffersChangedMessage(this, _activeSpecialOffers));
        }

        public void RemoveSpecialOffer(string specialOfferId)
        {
            // Removes only the first active offer with this id. If none matches, nothing is
            // published.
            var offer = _activeSpecialOffers.FirstOrDefault(each => each.Id == specialOfferId);
            if (offer != null)
            {
                RemoveSpecialOffer(offer);
            }
        }

        public void RemoveUniqueSpecialOffers(string specialOfferId)
        {
            // Removes only when the id also names a known template, and then acts like
            // RemoveSpecialOffer(string).
            var offer = _templates.FirstOrDefault(each => each.Id == specialOfferId);
            if (offer != null)
            {
                RemoveSpecialOffer((string)offer.Id);
            }
        }

        public VOSpecialOfferTemplate GetTemplate(string id)
        {
            return _templates.FirstOrDefault(each => each.Id == id);
        }

        public List<VOSpecialOffer> GetActiveSpecialOffers()
        {
            return _activeSpecialOffers;
        }

        public void RemoveSpecialOffer(VOSpecialOffer offer)
        {
            _activeSpecialOffers.Remove(offer);
            _bus.Publish<SpecialOffersChangedMessage>(new SpecialOffersChangedMessage(this, _activeSpecialOffers));
        }

        public void RemoveSpecialOffers(IEnumerable<VOSpecialOffer> offers)
        {
            // List.Remove deletes one matching entry per item and ignores items it can't find. A
            // single message follows.
            foreach (var offer in offers)
            {
                _activeSpecialOffers.Remove(offer);
            }
            _bus.Publish<SpecialOffersChangedMessage>(new SpecialOffersChangedMessage(this, _activeSpecialOffers));
        }

        public void RemoveOffersOfType(PaymentItemCategory offerType)
        {
            // Removes every offer of the type, and publishes even when none matched.
            _activeSpecialOffers.RemoveAll(each => each.OfferType == offerType);
            _bus.Publish<SpecialOffersChangedMessage>(new SpecialOffersChangedMessage(this, _activeSpecialOffers));
        }

        public void BuySpecialOffer(VOSpecialOffer offer)
        {
            var template = GetTemplate((string)offer.Id);
            var request = new BuySpecialOfferRequest(offer, template.BasePrice);
            
            // The purchase runs only inside the confirm callback. The offer name in the text
            // reuses the title key built from the offer id.
            request.ShowConfirmationPopup(Loca.Get("popup_buy_special_offer_title"), Loca.Get("popup_buy_special_offer_content", "offerName", Loca.Get("offer_" + (string)offer.Id + "_title")), _ => {
                _paymentManager.ExecuteRequest(request);
            }, "sale_a", null, "alert_button_yes");
        }

        public void Show()
        {
            // The popup gets the live list, and MarkOffersAsSeenCommand receives the same instance
            // after the popup message is published.
            var validOffers = _activeSpecialOffers;
            SpecialOffersNotificationData data = new SpecialOffersNotificationData(){Offers = validOffers};
           
            NotificationConfig config = new NotificationConfig(typeof(SpecialOffersNotification), null, data);
            _bus.Publish<ShowPopupMessage>(new ShowPopupMessage(this, config));

            MarkOffersAsSeenCommand markOffersAsSeenCommand = new MarkOffersAsSeenCommand(validOffers);
            markOffersAsSeenCommand.Execute();
        }

        protected override void DeInitializeSelf()
        {
            IsInitializedSelf = false;
        }

        protected override void InitializeSelf()
        {
            IsInitializedSelf = true;
        }

        public ITemplateRequest GetRequest()
        {
            // Loads templates under "payment"/"getSpecialOffers", backed by the special offers
            // cache table.
            return new TemplateRequest<List<VOSpecialOfferTemplate>>(HandlePrototypes, "payment", "getSpecialOffers", DBCache.Table.SpecialOffers);
        }

        private void HandlePrototypes(List<VOSpecialOfferTemplate> result, bool loadedFromCache)
        {
            // Whether the result was loaded from cache or fresh, it replaces the templates
            // wholesale.
            _templates = result;
        }
    }
}
