/*
 * Pattern operations on park objects. Because it extends IProductTemplateExtender, an implementer
 * must also build template extension data. A pattern comes from an inventory slot and goes to a
 * named texture slot.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Items.Patterns
{
	public interface IPatternManager : IProductTemplateExtender

	{
		void ChangeParkObjectPattern(
			ParkObjectDataProvider parkObj,
			IInventorySlot patternSlot,
			string textureSlot);

		bool IsPatternLocked(IProductTemplate patternProduct);

		List<IProductTemplate> GetPatternProductsByCategory(PatternCategory category);
	}
}
