/*
 * Icon check for product templates. Each template's Skin names a sprite under the Resources path
 * Sprites/Icons/UI, and the template id is what appears in progress and failure lines.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Validation.Validators
{
	internal class ProductIconSubValidator : IconSubValidator<IProductTemplate> {
		public ProductIconSubValidator(string validationname, IEnumerable<IProductTemplate> objectsToTest, string inactiveAppendix = null) : base(validationname, objectsToTest, inactiveAppendix)
		{
		}

		protected override string GetInfoForElement(IProductTemplate element)
		{
			return (string)element.Id;
		}

		protected override Sprite GetSpriteForElement(IProductTemplate element)
		{
			// Resources.Load returns null when nothing exists at the path, e.g. a Skin of "barrel"
			// with no sprite at Sprites/Icons/UI/barrel. The base then records it as a missing
			// icon.
			return Resources.Load<Sprite>("Sprites/Icons/UI/" + element.Skin);
		}
	}
}
