/*
 * Command named removeStarterPacks that, when executed, tells the special offers manager to drop
 * its offers of the starter category. It adds no transfer data.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Payment.SpecialOffers
{
	public class RemoveStarterPacksCommand : AbstractCommand
	{
		public RemoveStarterPacksCommand ()
		{
		}

		public override string CommandName
		{
			get { return "removeStarterPacks"; }
		}

		protected override void ExecuteCommand()
		{
			ServiceLocator.Instance.GetService<ISpecialOffersManager>().RemoveOffersOfType(Alvario.Modules.Payment.PaymentItemCategory.starter);
		}

		protected override void AddTransferData(Dictionary<string, object> data)
		{
		}
	}
}
