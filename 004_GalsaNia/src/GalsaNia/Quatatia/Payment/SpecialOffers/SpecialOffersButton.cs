/*
 * Drives the special offers entry button. It listens for SpecialOffersChangedMessage, hides itself
 * when no offers remain, and otherwise picks one offer whose countdown it shows. A one-second
 * timer refreshes the label. Once that offer's time runs out, the timer hands every expired offer
 * not yet flagged Expiring to SpecialOfferExpiredCommand, along with the manager. Clicking opens
 * the offers popup through the manager.
 */
using System ;
using System.Collections ;
using System.Collections.Generic ;
using System.Linq ;
using GalsaNia.Core.Service ;
using GalsaNia.Core.Messages ;
using GalsaNia.Quatatia.Helper ;
using GalsaNia.Quatatia.Services ;
using GalsaNia.Quatatia.User.Messages ;
using Alvario.Modules.Payment;
using UnityEngine ;
using UnityEngine.UI ;

namespace GalsaNia.Quatatia.Payment.SpecialOffers
{
    public class SpecialOffersButton : ViewModelBehavior
    {
        public Text TimeLabel;
        public Animation Animation;
        public GameObject Effect;

        private VOSpecialOffer _nextExpiringOffer;

        private ISpecialOffersManager _specialOffers;
        
        /// <summary>
        /// A lazy query over the collection from the last message. The manager sends its own list,
        /// so each new enumeration sees later changes to it.
        /// </summary>
        private IEnumerable<VOSpecialOffer> _activeOffers ;

        private MessageSubscriptionToken _offerListener;

        protected override void registerServices()
        {
            base.registerServices();
            _specialOffers = ServiceLocator.Instance.GetService<ISpecialOffersManager>() ;
        }

        private void OnSpecialOffersChanged(SpecialOffersChangedMessage obj)
        {
            var offers = obj.Offers;
            if (offers.Count() > 0)
            {
                // Sorted descending by remaining seconds, so the offer with the most time left
                // comes first.
                _activeOffers = offers.OrderByDescending((e) => e.OfferExpirationTime.GetRemainingSeconds());
                // Takes the first offer in that order whose type is not common. Only when every
                // offer is common does it fall back to the first offer.
                _nextExpiringOffer = _activeOffers.FirstOrDefault(each => each.OfferType != PaymentItemCategory.common) != null ? (_activeOffers.FirstOrDefault(each => each.OfferType != PaymentItemCategory.common)) : _activeOffers.FirstOrDefault();
                
                initOffers();
            }
            else
            {
                gameObject.SetActiveWithCheck(false);
                Effect.SetActiveWithCheck(false);
                Animation.Stop();
            }
        }

        private void initOffers()
        {
            gameObject.SetActiveWithCheck(true);
            RefreshTimeLabel();
            
            // A new offer gets the wiggle animation and the effect; otherwise both are stopped, so
            // an earlier new state does not linger.
            if (_nextExpiringOffer.IsNew)
            {
                Animation.Play("ButtonScaleWiggle");
                Effect.SetActiveWithCheck(true);
            }
            else
            {
                Animation.Stop();
                Effect.SetActiveWithCheck(false);
            }
        }

        public void OnDestroy()
        {
            _bus.Unsubscribe(_offerListener);
        }

        protected override void Init()
        {
            base.Init();
            // Subscribes only once; OnDestroy releases this token.
            if (_offerListener == null)
            {
                _offerListener = _bus.Subscribe<SpecialOffersChangedMessage>(OnSpecialOffersChanged);
            }
            if (_nextExpiringOffer == null)
            {
                gameObject.SetActiveWithCheck(false);
            }
            else
            {
                gameObject.SetActiveWithCheck(true);
                initOffers();
                if (gameObject.activeSelf)
                {
                    // The tick timer is started only here, when an offer is already known at Init.
                    StartTimer(1.0f);
                }
            }
        }

        protected override void OnTimerTick()
        {
            base.OnTimerTick();
            RefreshTimeLabel();
        }

        private void RefreshTimeLabel()
        {
            // Needs _nextExpiringOffer to be set; both initOffers and the timer are reached only
            // after it is.
            var remainingTime = _nextExpiringOffer.OfferExpirationTime.GetRemainingSeconds() ;
            TimeLabel.text = DateUtils.timeSpanString(remainingTime, false) ;


            // Offers already flagged Expiring are skipped, both as the trigger and in the
            // collection passed on.
            if (remainingTime <= 0 && !_nextExpiringOffer.Expiring)
            {
                var expiredOffers = _activeOffers.Where(each => each.OfferExpirationTime.GetRemainingSeconds() <= 0 && !each.Expiring);

                SpecialOfferExpiredCommand specialOfferExpiredCommand = new SpecialOfferExpiredCommand(expiredOffers, _specialOffers);
                specialOfferExpiredCommand.Execute();
            }

        }
        public void ShowSpecialOffers()
        {
            _specialOffers.Show();
        }
    }
}
