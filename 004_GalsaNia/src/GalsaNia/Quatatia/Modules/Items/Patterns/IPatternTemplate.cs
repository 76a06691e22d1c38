/*
 * Pattern data on a product template, all settable: skin name, category, a collect count to
 * unlock, and a float decoration value.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Items.Patterns
{
	public interface IPatternTemplate : IProductTemplateExtension, IExtensionData
	{
		string PatternSkin { get; set; }
		PatternCategory PatternCategory { get; set; }
		int CollectNumToUnlock { get; set; }
		float DecorationValue { get; set; }
	}
}
