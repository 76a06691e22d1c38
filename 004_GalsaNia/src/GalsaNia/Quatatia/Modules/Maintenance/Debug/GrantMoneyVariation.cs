/*
 * Grants currency: the request carries the amount as a string and the lower-cased currency name,
 * and ExecuteCommand adds the same amount to the local balance.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Payment;

using Attr = System.Runtime.InteropServices;

namespace GalsaNia.Quatatia.Modules.Maintenance.Debug
{
    public class GrantMoneyVariation : AbstractDebugCommandVariation
    {
        private int _amount;
        private Currency _currency;

        /// <summary>
        /// Interop attributes make both parameters optional, defaulting to 1000 and
        /// Currency.Premium.
        /// </summary>
        public GrantMoneyVariation([Attr.DefaultParameterValue(1000), Attr.Optional] int amount,
            [Attr.DefaultParameterValue(Currency.Premium), Attr.Optional] Currency currency)
        {
            _amount = amount;
            _currency = currency;

            _data.Add("amount", _amount.ToString());
            _data.Add("currency", _currency.ToString().ToLower());
        }

        public override string SubCommand
        {
            get { return "grantMoney"; }
        }
        
        public override void ExecuteCommand()
        {
            // Premium maps to the second BalanceChange argument and Default to the first. For
            // example, 1000 Premium yields BalanceChange(0, 1000), and a currency that is neither
            // yields BalanceChange(0, 0).
            int premiumSoftsTaxable = _currency == Currency.Premium ? _amount : 0;
            int hardsTaxableGained = (_currency == Currency.Default) ? _amount : 0;

            var balance = ServiceLocator.Instance.GetService<IBalanceProvider>();
            var balanceChange = new BalanceChange(hardsTaxableGained, premiumSoftsTaxable);
            balance.UpdateBalance(balanceChange);
        }
    }
}
