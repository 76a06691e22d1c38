/*
 * Construction plan contract with a settable object id and a read-only ConstructionCategory.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Construction
{
	public interface IConstructionPlan : IProductTemplateExtension, IExtensionData
	{
		string ObjectId { get; set; }
		ConstructionCategory Category { get; }
	}
}
