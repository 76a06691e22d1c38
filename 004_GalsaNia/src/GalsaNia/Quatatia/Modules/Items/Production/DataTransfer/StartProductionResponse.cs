/*
 * Server reply to a start-production call: a success flag, a failure reason, the slot as a raw
 * JSON token, and the changed products.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.DataTransfer;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Items.Production.DataTransfer
{
	public class StartProductionResponse
	{
		public bool Success { get; set; }
		public StartProductionErrorReason Reason { get; set; }
		
		public JToken Slot { get; set; }

		public ProductsChanged Products { get; set; }
	}
}
