/*
 * Adds a quantity of a product: the request names the product id and amount. ExecuteCommand runs
 * an AddProductAction locally with an empty global-parameter dictionary, then copies the action's
 * own parameters into the request data.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Triggers.Actions;

namespace GalsaNia.Quatatia.Modules.Maintenance.Debug
{
    public class InjectProductVariation : AbstractDebugCommandVariation
    {
        private int _amount;
        private string _productId;
        private AddProductAction _action;
        private Dictionary<GlobalActionParam, object> _params = new Dictionary<GlobalActionParam, object>();

        public InjectProductVariation( string productId, int amount = 1 )
        {
            _productId = productId;
            _amount = amount;
            _data.Add("amount", _amount.ToString());
            _data.Add("product_id", _productId);
        }

        public override string SubCommand
        {
            get { return "injectProduct"; }
        }

        public override void ExecuteCommand()
        {
            _action = new AddProductAction();
            _action.product_id = _productId;
            _action.amount = _amount;
            _action.Execute(_params);

            // The client_params entry is added only after the action has run and only when
            // GetParams returns non-null, so it exists in _data from execution on.
            var p = new Dictionary<string, object>();
            p = _action.GetParams();

            if (p != null)
            {
                _data.Add("client_params", p);
            }
        }
    }
}
