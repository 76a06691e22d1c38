/*
 * Renders one full special offer page inside the popup's swipe list. Assigning Data looks up the
 * offer's template, sorts its visualizable reward actions into three lists by featured level, and
 * fills the price button and texts. Init must run before a non-null Data is set, because it
 * resolves the manager and builds the three list providers that Refresh writes into. The buy
 * button passes the current offer upwards as BuySpecialOffer.
 */
using System ;
using System.Linq ;
using GalsaNia.Quatatia.Helper ;
using GalsaNia.Quatatia.Modules.Notifications ;
using GalsaNia.Quatatia.Modules.Notifications.Scripts ;
using GalsaNia.Quatatia.Modules.Triggers.Actions ;
using GalsaNia.Quatatia.Services ;
using GalsaNia.Quatatia.User.Messages ;
using Alvario.Modules.Payment ;
using UnityEngine ;
using UnityEngine.UI ;

namespace GalsaNia.Quatatia.Payment.SpecialOffers
{
    public class SpecialOfferViewModel : ViewModelBehavior
    {
        private VOSpecialOffer _data;

        public Text ButtonText ;
        public Text OfferTitle ;
        public PriceDisplayConfig PriceButton;
        public ListConfig RewardsList;
        /// <summary>
        /// Each provider binds one reward list config, and all three share UpdateReward to hand the
        /// action to its cell.
        /// </summary>
        private ListProvider<IVisualizableAction, ActionViewModel> _rewardsContentProvider;
        public ListConfig FeaturedRewardsList;
        private ListProvider<IVisualizableAction, ActionViewModel> _featuredRewardsContentProvider;
        public ListConfig SpecialRewardsList;
        private ListProvider<IVisualizableAction, ActionViewModel> _specialRewardsContentProvider;

        private ISpecialOffersManager _specialOffers;
        /// <summary>
        /// Stored by Refresh so that RefreshTexts can read the price and id without a second
        /// lookup.
        /// </summary>
        private VOSpecialOfferTemplate _template;

        public VOSpecialOffer Data
        {
            get { return _data; }
            set
            {
                _data = value; 
                // A page without an offer (the reset one) hides, as the preview card does.
                gameObject.SetActive(_data != null);
                if (_data == null)
                    return;
                // Refresh must come first, because RefreshTexts reads the template it stores.
                Refresh();
                RefreshTexts();
            }
        }

        protected override void Init()
        {
            base.Init();

            _specialOffers = _serviceLocator.GetService<ISpecialOffersManager>();

            // A repeated Init keeps the existing providers instead of building new ones.
            if (_rewardsContentProvider == null)
            {
                _rewardsContentProvider = new ListProvider<IVisualizableAction, ActionViewModel>(RewardsList)
                    {
                        UpdateDelegate = UpdateReward
                    };
            }
            if (_featuredRewardsContentProvider == null)
            {
                _featuredRewardsContentProvider = new ListProvider<IVisualizableAction, ActionViewModel>(FeaturedRewardsList)
                    {
                        UpdateDelegate = UpdateReward
                    };
            }
            if (_specialRewardsContentProvider == null)
            {
                _specialRewardsContentProvider = new ListProvider<IVisualizableAction, ActionViewModel>(SpecialRewardsList)
                    {
                        UpdateDelegate = UpdateReward
                    };
            }
        }

        private void UpdateReward(ActionViewModel comp, IVisualizableAction data)
        {
            comp.Action = data;
        }

        private void Refresh()
        {
            _template = _specialOffers.GetTemplate((string)Data.Id);

            // Actions that are not IVisualizableAction are dropped. The query is lazy, so each of
            // the three filters below evaluates it again.
            var actions = _template.Actions.Where(e => e is IVisualizableAction).Cast<IVisualizableAction>();
            
            // An action whose Featured value matches none of the three lands in no list.
            _rewardsContentProvider.UpdateData(actions.Where(e => e.Featured == FeaturedType.None));
            _featuredRewardsContentProvider.UpdateData(actions.Where(e => e.Featured == FeaturedType.Featured));
            _specialRewardsContentProvider.UpdateData(actions.Where(e => e.Featured == FeaturedType.Special));

            // The price button and the button text both come from BasePrice.
            PriceButton.Price = _template.BasePrice;
        }

        private void RefreshTexts()
        {
            ButtonText.text = Loca.Get("payment_offer_button_text", "price", _template.BasePrice.Amount.ToString()) ;
            // The title key uses the template id, which equals the offer id it was looked up by.
            OfferTitle.text = Loca.Get("offer_" + (string)_template.Id + "_title");
        }

        public void OnBuyClicked()
        {
            SendMessageUpwards("BuySpecialOffer", _data);
        }
    }
}
