/*
 * Data shapes filled from payment backend replies. PaymentResponse carries the result, the new
 * Balance, detail and exception text, the error reason from the JSON key error_reason, and the
 * request. GetPaymentPrototypesResponse holds the payment configs and item templates.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


namespace GalsaNia.Quatatia.Payment
{
	public class PaymentResponse
	{
		public PaymentResponse()
		{
		}

		public Requests.PaymentResultIdent Result{ get; set; }
		
		public Balance Balance{ get; set; }

		public string Detail{ get; set; }
		
		[JsonProperty( "error_reason" )]
		public Requests.PaymentFailure ErrorReason{ get; set; }

		public string Exception{ get; set; }

		public Requests.IPaymentRequest Request { get; set; }
	}


	public class GetPaymentPrototypesResponse
	{

		public GetPaymentPrototypesResponse()
		{}

		[ JsonProperty( "payment_configs" ) ]
		public List< Alvario.Modules.Payment.VOPaymentConfig > PaymentConfigs{ get; set; }

		[ JsonProperty( "payment_items" ) ]
		public List< VOPaymentItemTemplate > PaymentItems{ get; set; }
	}
}
