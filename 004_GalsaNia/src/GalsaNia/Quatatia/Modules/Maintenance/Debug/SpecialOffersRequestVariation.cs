/*
 * Fetches special offers from the server: the request holds only the sub-command and nothing
 * changes locally on execution. ActionDone hands the returned offers to the special offers
 * manager.
 */
using System.Collections.Generic;

using static GalsaNia.Core.WebServices.RemoteServices;

using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Payment.SpecialOffers;
using GalsaNia.Quatatia.WebServices.DataTransfer;

using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Maintenance.Debug
{
    public class SpecialOffersRequestVariation : AbstractDebugCommandVariation
    {
        public SpecialOffersRequestVariation()
        {
        }

        public override string SubCommand
        {
            get { return "requestSpecialOffers"; }
        }

        public override void ExecuteCommand()
        {
        }

        public override void ActionDone( ExecutionBatchResult result )
        {
            base.ActionDone(result);

            // The response's data must contain an "offers" key whose JSON text deserializes to a
            // list of VOSpecialOffer.
            var t = result.data["offers"];
            var offers = Converter.DeserializeObject<List<VOSpecialOffer>>(t.ToString());

            ServiceLocator.Instance.GetService<ISpecialOffersManager>().AddSpecialOffers(offers);
        }
    }
}
