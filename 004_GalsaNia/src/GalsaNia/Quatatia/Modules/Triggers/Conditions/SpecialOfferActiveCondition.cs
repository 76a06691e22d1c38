/*
 * Marks the condition met (Progress 1) when the configured OfferId matches the set of active
 * special offers. The check runs once all systems report initialized, and again whenever the
 * offers manager announces a change. CalcProgress always returns 0, so only these handlers move
 * Progress.
 */
using System.ComponentModel;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Payment.SpecialOffers;
using GalsaNia.WonderlandEditor;
using GalsaNia.Core.Application;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class SpecialOfferActiveCondition : VOCondition
    {
        public SpecialOfferActiveCondition()
        {
            
        }
        /// <summary>
        /// The editor converter supplies the id. The strings "None" and "Any" are handled as
        /// special cases below.
        /// </summary>
        [TypeConverter(typeof(SpecialOffersFieldConverter))]
        public string OfferId { get; set; }

        protected override int CalcProgress()
        {
            return 0;
        }

        protected override void Init()
        {
            Subscribe(_bus.Subscribe<SpecialOffersChangedMessage>(OnSpecialOffersChanged));
            Subscribe(_bus.Subscribe<AllInitializedMessage>(OnAllInitialized));
        }

        private void OnAllInitialized(AllInitializedMessage obj)
        {
            CheckActiveSpecialOffers();
        }

        private void CheckActiveSpecialOffers()
        {
            var soffers = ServiceLocator.Instance.GetService<ISpecialOffersManager>().GetActiveSpecialOffers();
            // "None" is met only while no offer is active, and "Any" only while at least one is.
            // Count() enumerates the sequence, up to twice here.
            if (soffers.Count() == 0 && OfferId == "None")
            {
                Progress = 1;
            }
            else if(soffers.Count() > 0 && OfferId == "Any")
            {
                Progress = 1;
            }
            else
            {
                // All other cases scan every active offer for one whose Id equals OfferId.
                bool found = false;
                foreach (var soffer in soffers)
                {
                    if (soffer.Id == OfferId)
                        found = true;
                }
                // Found without NotCondition gives 1, and not found with NotCondition gives 0.
                // Found with NotCondition, or not found without it, leaves Progress at its
                // previous value.
                if (found && !NotCondition)
                {
                    Progress = 1;
                }
                else if(!found && NotCondition)
                {
                    Progress = 0;
                }
            }
        }

        private void OnSpecialOffersChanged(SpecialOffersChangedMessage msg)
        {
            // Change messages from any other sender are ignored.
            if (msg.Sender is ISpecialOffersManager)
            {
                CheckActiveSpecialOffers();
            }
        }
    }
}
