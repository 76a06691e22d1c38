/*
 * A special offers popup with two views: a preview of compact cards, and a full swipe list of
 * offer pages that opens on a card click. ProcessData filters the offers, feeds both swipe
 * providers, and chooses between a single-card list and the preview swipe list by offer count.
 * Cards and pages reach this class through SendMessageUpwards. OnOfferClicked switches to the full
 * list at the clicked offer, and BuySpecialOffer hands the purchase to the manager and closes the
 * popup.
 */
using System ;
using System.Collections ;
using System.Collections.Generic ;
using System.Linq ;
using GalsaNia.Quatatia.Helper ;
using GalsaNia.Quatatia.Modules.Notifications ;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Services ;
using Alvario.Modules.Payment;
using GalsaNia.Core.Service ;
using UnityEngine ;

namespace GalsaNia.Quatatia.Payment.SpecialOffers
{
    public class SpecialOffersNotification : AbstractNotification<SpecialOffersNotificationData>
    {
        public GameObject OfferPreview;
        public GameObject OfferList;

        public SwipeListConfig OffersList;
        /// <summary>
        /// Built once in ProcessData and reused for later data. Its reset callback sets the page's
        /// Data to null, which hides that page.
        /// </summary>
        private SwipeListContentProvider<SpecialOfferViewModel, VOSpecialOffer> _offersContentProvider;

        public SwipeListConfig OffersPreviewList;
        private SwipeListContentProvider<SpecialOfferPreviewViewModel, VOSpecialOffer> _offersPreviewContentProvider;
        
        private ISpecialOffersManager _specialOffers;
        private IEnumerable<VOSpecialOffer> _offers;
        private VOSpecialOffer _selectedOffer;
        
        public ListConfig SingleOffersList;
        /// <summary>
        /// Rebuilt on each ProcessData call that shows exactly one offer.
        /// </summary>
        private ListProvider<VOSpecialOffer, SpecialOfferPreviewViewModel> _singleList;

        protected override void registerServices()
        {
            base.registerServices();
            _specialOffers = _serviceLocator.GetService<ISpecialOffersManager>();
        }

        protected override void ProcessData(SpecialOffersNotificationData data)
        {
            if (_offersContentProvider == null)
            {
                _offersContentProvider = new SwipeListContentProvider<SpecialOfferViewModel, VOSpecialOffer>(OffersList)
                    {
                        UpdateDelegate = UpdateOffer,
                        ResetDelegate = ResetOffer
                    };
            }
            if (_offersPreviewContentProvider == null)
            {
                _offersPreviewContentProvider = new SwipeListContentProvider<SpecialOfferPreviewViewModel, VOSpecialOffer>(OffersPreviewList)
                    {
                        UpdateDelegate = UpdatePreviewOffer,
                        ResetDelegate = ResetPreviewOffer
                    };
            }

            // Finds any offer whose type is not common. If one exists, the common offers are
            // removed, so common offers are shown only when nothing else is.
            VOSpecialOffer commonOffer = data.Offers.FirstOrDefault(each => each.OfferType != PaymentItemCategory.common);
            if (commonOffer != null)
            {
                // The filter is lazy over the original collection, which is the manager's list.
                data.Offers = data.Offers.Where(each => each.OfferType != PaymentItemCategory.common);
            }

            _offersContentProvider.UpdateData(data.Offers, false);
            _offersPreviewContentProvider.UpdateData(data.Offers, false);

            _offers = data.Offers;
           
            // Counted after filtering: one offer uses the single-card list, while two or more use
            // the preview swipe list.
            if (_offers.Count() == 1)
            {
                _singleList = new ListProvider<VOSpecialOffer, SpecialOfferPreviewViewModel>(SingleOffersList)
                {
                    UpdateDelegate = UpdateSingleOffer,
                };
                _singleList.UpdateData(_offers);
                SingleOffersList.gameObject.SetActive(true);
                OffersPreviewList.gameObject.SetActive(false);
            }
            else
            {
                OffersPreviewList.UpdateDataProvider(_offersPreviewContentProvider);
                SingleOffersList.gameObject.SetActive(false);
                OffersPreviewList.gameObject.SetActive(true);
            }

            // Each ProcessData call starts on the preview view, with the full list hidden.
            OfferPreview.SetActive(true);
            OfferList.SetActive(false);

            _specialOffers = ServiceLocator.Instance.GetService<ISpecialOffersManager>() ;
            // The full list's provider is attached here, before any click can jump within it.
            OffersList.UpdateDataProvider(_offersContentProvider);
        }

        private void UpdateSingleOffer(SpecialOfferPreviewViewModel comp, VOSpecialOffer data)
        {
            comp.Offer = data;
        }

        private void ResetPreviewOffer(SpecialOfferPreviewViewModel comp, int index)
        {
            comp.Offer = null;
        }

        private void UpdatePreviewOffer(SpecialOfferPreviewViewModel comp, VOSpecialOffer data, int index)
        {
            comp.Offer = data;
        }

        private void UpdateOffer(SpecialOfferViewModel comp, VOSpecialOffer data, int index)
        {
            comp.Data = data;
        }

        private void ResetOffer(SpecialOfferViewModel comp, int index)
        {
            comp.Data = null;
        }

        protected override void Init()
        {
            base.Init();
        }

        public void OnOfferClicked(VOSpecialOffer offer)
        {
            OfferPreview.SetActive(false);
            OfferList.SetActive(true);

            SingleOffersList.gameObject.SetActive(false);

            _selectedOffer = offer;
            // FindSelectedOffer compares references, so the clicked offer must be the same
            // instance the full list was given.
            _offersContentProvider.JumpToItem(FindSelectedOffer);
        }

        private bool FindSelectedOffer(VOSpecialOffer data)
        {
            return (object)data == (object)_selectedOffer;
        }

        public void BuySpecialOffer(VOSpecialOfferTemplate template)
        {
            // Matches by id among the offers shown. If none matches, null is passed on.
            _selectedOffer = _offers.FirstOrDefault(each => each.Id == (string)template.Id);
            
            BuySpecialOffer(_selectedOffer);
        }

        public void BuySpecialOffer(VOSpecialOffer offer)
        {
            _specialOffers.BuySpecialOffer(offer);
            // The popup closes right after the call, while the manager raises its own confirmation
            // popup.
            Close();
        }
    }
}
