/*
 * Keeps signed per-currency deltas in a dictionary, with Default and Premium exposed under the
 * JSON names balance_change and balance_premium_change. Grant and payment code in this program
 * builds one of these and passes it to IBalanceProvider.UpdateBalance.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Items.Products;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Payment
{
	/// <summary>
	/// Represents a change in user balance, e.g. after finishing a process.
	/// </summary>
	public class BalanceChange : IBalanceChange
	{
		private Dictionary<Currency, int> _balances;

		public BalanceChange() : this(0, 0)
		{

		}

		public BalanceChange(int balanceDefault, int balancePremium)
		{
			_balances = new Dictionary<Currency, int>();
			UpdateBalanceChange(Currency.Default, balanceDefault);
			// Negative values are allowed, so one object can express either a gain or a cost.
			UpdateBalanceChange(Currency.Premium, balancePremium);
		}

		[JsonProperty("balance_change")]
		public int BalanceDefault
		{
			get { return GetBalanceChange(Currency.Default); }
			set { UpdateBalanceChange(Currency.Default, value); }
		}

		[JsonProperty("balance_premium_change")]
		public int BalancePremium
		{ 
			get { return GetBalanceChange(Currency.Premium); }
			set { UpdateBalanceChange(Currency.Premium, value); }
		}

		public int GetBalanceChange(Currency currency)
		{
			if (_balances.Keys.Contains(currency))
			{
				return _balances[currency];
			}

			// Any currency without an entry logs a message and reads as a change of 0.
			Logger.Log("[Payment:r]No balance for currency available: " + currency, LogLevel.SUPPORTED);
			return 0;
		}

		/// <summary>
		/// Replaces the stored delta rather than accumulating. For example, setting 5 and then 3
		/// leaves 3.
		/// </summary>
		public void UpdateBalanceChange(Currency currency, int newAmount)
		{
			if (!_balances.Keys.Contains(currency))
			{
				_balances.Add(currency, newAmount);
			}
			else
			{
				_balances[currency] = newAmount;
			}
		}

		public override string ToString()
		{
			string result = string.Empty;
			foreach (Currency key in _balances.Keys)
			{
				result += key + ": " + _balances[key] + "\n";
			}
			return result;
		}
	}
}
