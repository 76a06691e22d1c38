/*
 * Sets Progress to the number of active special offers flagged IsNew. It recounts once all systems
 * are initialized and on each change message sent by the offers manager. CalcProgress always
 * returns 0.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Payment.SpecialOffers;
using GalsaNia.Core.Application;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class SpecialOffersChangedCondition : VOCondition
    {
        public SpecialOffersChangedCondition()
        {
            
        }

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
            // Resetting first keeps recounts from accumulating. For example, three active offers
            // of which two are new give Progress 2 every time.
            Progress = 0;
            var soffers = ServiceLocator.Instance.GetService<ISpecialOffersManager>().GetActiveSpecialOffers();
            foreach (var soffer in soffers)
            {
                if(soffer.IsNew)
                    Progress++;
            }
        }

        private void OnSpecialOffersChanged(SpecialOffersChangedMessage msg)
        {
            // Only messages sent by an ISpecialOffersManager cause a recount.
            if (msg.Sender is ISpecialOffersManager)
            {
                CheckActiveSpecialOffers();
            }
        }

       
    }
}
