/*
 * Builds extension data from JSON, where a JToken yields template or user product data and a third
 * overload takes both objects plus a JObject. ProductAmountChanged receives the old and new
 * counts.
 */
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
	public interface IProductTemplateExtender
	{
		IProductTemplateExtension GetExtensionData(IProductTemplate template, JToken data);
		IUserProductExtension GetExtensionData(IUserProduct product, JToken data);
		IUserProductExtension GetExtensionData(IUserProduct product, IProductTemplate template, JObject token);
		void ProductAmountChanged(VOUserProduct product, int oldCount, int newCount);
	}
}
