/*
 * Payment request that buys one special offer at a given price. On execution it looks up the
 * offer's template and runs each template action, collecting the action params. It removes the
 * offer when the template is unique. AddTransferData adds the offer id and the collected params to
 * the outgoing buySpecialOffer data. When the batch result returns, any new offers are added and
 * the payment response goes to OnPerformPurchaseResult.
 */
using System.Collections.Generic;
using GalsaNia.Core.Service;
using static GalsaNia.Core.WebServices.RemoteServices;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using Newtonsoft.Json;


namespace GalsaNia.Quatatia.Payment.SpecialOffers
{
	public class BuySpecialOfferRequest : BasePaymentRequest<BuySpecialOfferRequest>
	{
		private VOSpecialOffer _offer;
		private ISpecialOffersManager _specialOffers;
		private List<Dictionary<string, object>> _actionParams;

		/// <summary>
		/// The quantity is always 1.
		/// </summary>
		public BuySpecialOfferRequest (VOSpecialOffer offer, IBasePrice price) : base( price, 1u )
		{
			_specialOffers = ServiceLocator.Instance.GetService<ISpecialOffersManager>();

			_offer = offer;
			_actionParams = new List<Dictionary<string, object>>();
		}

		public override string CommandName {
			get
			{
				return "buySpecialOffer";
			}
		}

		protected override void ExecuteCommand ()
		{
			base.ExecuteCommand ();

			// generated offers
			var template = _specialOffers.GetTemplate( ( string ) _offer.Id );

			// actions
			var reward = new Dictionary<GlobalActionParam, object>();
			// One shared reward dictionary is passed to every action, and each action's params are
			// appended in template order.
			foreach( var action in template.Actions )
			{
				action.Execute( reward );
				_actionParams.Add( action.GetParams() );
			}

			// unique
			if( template.Unique )
			{
				_specialOffers.RemoveUniqueSpecialOffers( ( string ) _offer.Id );
			}
		}
			

		protected override void AddTransferData (Dictionary<string, object> data)
		{
			base.AddTransferData (data);

			data.Add ("id", _offer.Id);
			data.Add ("action_params", _actionParams);
		}

		public override void ActionDone (ExecutionBatchResult result)
		{
			base.ActionDone (result);

			var response = new BuySpecialOfferResponse();
			// Fills the response from the batch result's data, written out as compact JSON.
			Converter.PopulateObject( response, result.data.ToString( Formatting.None ), false );

			if( response.new_offers != null)
			{
				_specialOffers.AddSpecialOffers( response.new_offers );
			}

			OnPerformPurchaseResult( response.payment_response );
		}
	}
}
