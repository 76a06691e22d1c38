/*
 * Test panel for special offers. The scrolling area shows an Expire button for each active offer.
 * The static area has buttons that expire all active offers, expire them with the flag set to
 * true, or request new offers. Every change goes through a DebugCommand wrapping a special-offer
 * variation. The static buttons fetch services from ServiceLocator directly and execute the lazy
 * batch right after the command; the per-offer button does not.
 */
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Maintenance.Debug;
using GalsaNia.Quatatia.WebServices.Batches;
using UnityEngine;
using GalsaNia.Quatatia.Payment.SpecialOffers;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
	public class SpecialOffersDebugMode : AbstractDebugMode
	{
		private EnsuredService<ISpecialOffersManager> _manager = new EnsuredService<ISpecialOffersManager>();

		public SpecialOffersDebugMode()
		{
			
		}

		public override string Description
		{
			get { return "Testing the SpecialOffers"; }
		}

		public override string Name
		{
			get { return "SpecialOffers Debug Mode"; }
		}

		public override DebugViewCategory Category
		{
			get { return DebugViewCategory.Test; }
		}

		public override int Priority
		{
			get { return 120;}
		}

		public override void PrintScrollViewContent()
		{
			if (_manager.Ensured)
			{
				// ToList takes a snapshot before any button runs, so the loop walks a fixed list
				// even if an expiry changes the active offers.
				foreach (var active in _manager.Service.GetActiveSpecialOffers().ToList())
				{
					if (GUILayout.Button("Expire"+active.Id, BUTTON_STYLE))
					{
						// Wraps the single offer in a one-element array, so the same variation
						// that handles many offers expires just this one.
						DebugCommand command=new DebugCommand(new SpecialOffersExpireVariation(new [] {active}, false));
						command.Execute();
					}
				}
			}
		}

		public override void PrintStaticContent()
		{
			if (GUILayout.Button("Let SpecialOffersExpire", BUTTON_STYLE))
			{
				DebugCommand command = new DebugCommand(new SpecialOffersExpireVariation(ServiceLocator.Instance.GetService<ISpecialOffersManager>().GetActiveSpecialOffers(), false));
				command.Execute();

				ServiceLocator.Instance.GetService<IBatchManager>().LazyBatch.Execute();
			}

			if (GUILayout.Button("Let GlobalConfig Expire", BUTTON_STYLE))
			{
				// Identical to the button above, except that the second argument is true.
				DebugCommand command = new DebugCommand(new SpecialOffersExpireVariation(ServiceLocator.Instance.GetService<ISpecialOffersManager>().GetActiveSpecialOffers(), true));
				command.Execute();

				ServiceLocator.Instance.GetService<IBatchManager>().LazyBatch.Execute();
			}

			if (GUILayout.Button("Request offers", BUTTON_STYLE))
			{
				DebugCommand command = new DebugCommand(new SpecialOffersRequestVariation());
				command.Execute();

				ServiceLocator.Instance.GetService<IBatchManager>().LazyBatch.Execute();
			}


		}
	}
}
