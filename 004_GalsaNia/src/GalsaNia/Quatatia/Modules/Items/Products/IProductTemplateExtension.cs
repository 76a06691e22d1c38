/*
 * Extension data with a settable back reference to its product template.
 */
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
	public interface IProductTemplateExtension : IExtensionData
	{
		IProductTemplate ProductTemplate { get; set; }
	}
}
