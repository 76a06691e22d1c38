/*
 * Payment response that also carries a raw JSON Data token.
 */
using GalsaNia.Quatatia.Payment;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Park.Payment {
	public class FinishBuildingResponse : PaymentResponse {
		public JToken Data{ get; set;}
	}
}
