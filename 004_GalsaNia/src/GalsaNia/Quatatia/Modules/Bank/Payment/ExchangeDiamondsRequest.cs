/*
 * Payment request for the exchangeDiamonds command. It adds the diamond amount to the transfer
 * data and, when executed, credits the balance locally.
 */
using UnityEngine;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Loot;

namespace GalsaNia.Quatatia.Modules.Bank.Payment
{
	public class ExchangeDiamondsRequest : BasePaymentRequest<ExchangeDiamondsRequest>
	{
		private IBasePrice _modifiedPrice;
		private IBalanceProvider _balance;

		public ExchangeDiamondsRequest(IBasePrice modifiedPrice) : base(modifiedPrice, 1)
		{
			_modifiedPrice = modifiedPrice;
			_balance = ServiceLocator.Instance.GetService<IBalanceProvider>();
		}
		protected override void ExecuteCommand()
		{
			base.ExecuteCommand();

			// The credit is Amount times the game constant default_to_premium_factor, truncated by
			// the int cast. For example, 5 diamonds at a factor of 2.5 give 12.5, which is booked
			// as 12.
			IBalanceChange change = new BalanceChange((int)((float)_modifiedPrice.Amount * ServiceLocator.Instance.GetService<IGameConstants>().GetNumber("default_to_premium_factor")), 0);
			_balance.UpdateBalance(change);
		}

		protected override void AddTransferData(Dictionary<string, object> data)
		{
			base.AddTransferData(data);
			data.Add("diamond_amount", (int)_modifiedPrice.Amount);
		}

		public override string CommandName
		{
			get
			{
				return "exchangeDiamonds";
			}
		}
	}
}
