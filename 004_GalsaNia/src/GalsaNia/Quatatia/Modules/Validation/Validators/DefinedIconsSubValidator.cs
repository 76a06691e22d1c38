/*
 * Icon check over a list of defined names, looked up through IconUtils.GetIcon, with each name
 * shown as its own info. The list starts empty, so a run tests nothing, finds no missing icons and
 * ends in the success state.
 */
using GalsaNia.Quatatia.Helper;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Validation.Validators
{
    public class DefinedIconsSubValidator : IconSubValidator<string>
    {
        public DefinedIconsSubValidator(string validationname, string inactiveAppendix = null) : base(validationname, null, inactiveAppendix)
        {
            List<string> icons = new List<string>();
            _myObjects = icons;
        }

        protected override string GetInfoForElement(string element)
        {
            return element;
        }

        protected override Sprite GetSpriteForElement(string element)
        {
            return IconUtils.GetIcon(element);
        }
    }
}
