/*
 * Stores the player's unsigned balance for each currency in a dictionary. The constructors create
 * both the Default and Premium entries, and BalanceDefault and BalancePremium map the JSON fields
 * onto them. IsSufficient compares a stored balance with a required amount, and an unknown
 * currency counts as zero.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Utils;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Payment
{
	public class Balance : IBalance
	{
		private Dictionary<Currency, uint> _balances;

		public Balance() : this(0, 0)
		{

		}

		public Balance(uint balanceDefault, uint balancePremium)
		{
			_balances = new Dictionary<Currency, uint>();
			UpdateBalance(Currency.Default, balanceDefault);
			UpdateBalance(Currency.Premium, balancePremium);
		}

		[JsonProperty("balance_default")]
		public uint BalanceDefault
		{
			get { return GetBalance(Currency.Default); }
			set { UpdateBalance(Currency.Default, value); }
		}

		[JsonProperty("balance_premium")]
		public uint BalancePremium
		{
			get { return GetBalance(Currency.Premium); }
			set { UpdateBalance(Currency.Premium, value); }
		}

		public uint GetBalance(Currency currency)
		{
			// Any currency without an entry logs a message and reads as 0, so IsSufficient then
			// passes only for an amount of 0.
			if (_balances.Keys.Contains(currency))
			{
				return _balances[currency];
			}

			Logger.Log("[Payment:r]No balance for currency available: " + currency, LogLevel.SUPPORTED);
			return 0;
		}

		public bool IsSufficient(Currency currency, uint amount)
		{
			uint balance = GetBalance(currency);
			return balance >= amount;
		}

		public bool IsSufficient(IPrice price)
		{
			return IsSufficient(price.Currency, price.Amount);
		}

		public bool IsSufficient(IPrice price, uint amount)
		{
			// The unit price is multiplied by the count before comparing. For example, price 20
			// times 3 requires a balance of at least 60.
			return IsSufficient(price.Currency, price.Amount * amount);
		}

		/// <summary>
		/// Sets the balance rather than adding to it, creating the entry if it is missing.
		/// </summary>
		public void UpdateBalance(Currency currency, uint newAmount)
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
				// Produces one "Currency: amount" line per entry.
				result += key + ": " + _balances[key] + "\n";
			}
			return result;
		}
	}
}
