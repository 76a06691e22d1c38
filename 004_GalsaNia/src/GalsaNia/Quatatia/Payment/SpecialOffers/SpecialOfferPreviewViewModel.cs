/*
 * Shows one special offer as a compact card. Assigning Offer hides the card when it is null.
 * Otherwise it fills the title, description and price texts from localization and the offer's
 * template, then toggles two object groups by the template's featured type. Clicks are passed on
 * with SendMessageUpwards, which the enclosing popup receives as OnOfferClicked or
 * BuySpecialOffer.
 */
using System.Collections.Generic;
using Alvario.Modules.Payment;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User.Messages;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Payment.SpecialOffers
{
    public class SpecialOfferPreviewViewModel : ViewModelBehavior
    {
        public Text Title;
        public Text Description;
        public Text PriceTextDefault;
        public Text PriceTextSpecial;
        public List<GameObject> defaultObjects;
        public List<GameObject> specialObjects;

        private VOSpecialOffer _offer;
        /// <summary>
        /// Resolved on the first refresh that has a non-null offer, then kept.
        /// </summary>
        private ISpecialOffersManager _specialOffersManager;

        public VOSpecialOffer Offer
        {
            get { return _offer; }
            // Every assignment re-runs Refresh, even of the same offer, so the card always
            // reflects the current template.
            set
            {
                _offer = value;
                Refresh();
            }
        }

        public void OnClick()
        {
            SendMessageUpwards("OnOfferClicked", _offer);
        }

        public void OnBuyClicked()
        {
            SendMessageUpwards("BuySpecialOffer", _offer);
        }

        private void Refresh()
        {
            if (_offer == null)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);

            if (_specialOffersManager == null)
            {
                _specialOffersManager = _serviceLocator.GetService<ISpecialOffersManager>();
            }

            // The template must exist: SetOfferQuality always reads it, so a missing template
            // throws there.
            var template = _specialOffersManager.GetTemplate((string)Offer.Id);

            if (Title != null)
            {
                // Keys are built from the offer id, so an offer with id X reads "offer_X_title"
                // and "offer_X_description".
                Title.text = Loca.Get("offer_" + (string)_offer.Id + "_title");
            }

            if (Description != null)
            {
                Description.text = Loca.Get("offer_" + (string)_offer.Id + "_description");
            }

            if (PriceTextDefault != null)
            {
                // Each text field is optional, and a null reference is simply skipped.
                PriceTextDefault.text = Loca.Get("payment_offer_text_offer", "offer", template.BasePrice.Amount.ToString());
            }

            if (PriceTextSpecial != null)
            {
                PriceTextSpecial.text = Loca.Get("payment_offer_text_offer", "offer", template.BasePrice.Amount.ToString());
            }

            SetOfferQuality(template.FeatureType);
        }

        private void SetOfferQuality(FeaturedType type)
        {
            // Default objects show only for FeaturedType.None, and special objects for Featured or
            // Special; any other value hides both groups.
            foreach (var go in defaultObjects)
            {
                go.SetActive(type == FeaturedType.None);
            }

            foreach (var go in specialObjects)
            {
                go.SetActive(type == FeaturedType.Featured || type == FeaturedType.Special);
            }
        }
    }
}
