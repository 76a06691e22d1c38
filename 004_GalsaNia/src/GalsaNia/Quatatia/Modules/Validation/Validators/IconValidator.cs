/*
 * Groups three icon sub-validators, for products, defined names and combat skills, under one
 * "Icons:" heading. StartValidation rebuilds the group on every run, so product templates are
 * fetched fresh from the product manager each time. It then runs each sub-validator's coroutine to
 * completion before starting the next.
 */
using Galsania.Quatatia.Modules.Validation.Validators;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Items.Products;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Validation.Validators
{
    public class IconValidator : IValidation
    {
        /// <summary>
        /// Empty until the first StartValidation, so DrawStatus before then shows only the heading.
        /// </summary>
        private List<IIconSubValidator> _iconValidators = new List<IIconSubValidator>();

        public IconValidator()
        {
            
        }

        public void DrawStatus()
        {
            GUILayout.Label("Icons:", ValidationGUI.GetValidationGUIStyle(ValidationStyle.normal));
            foreach (IIconSubValidator sub in _iconValidators)
            {
                sub.DrawStatus();
            }
        }

        private void InitValidators()
		{
            _iconValidators.Clear();
            _iconValidators.Add(new ProductIconSubValidator("Products", ServiceLocator.Instance.GetService<IProductManager>().GetTemplates()));
            _iconValidators.Add(new DefinedIconsSubValidator("Defined"));
            _iconValidators.Add(new CombatSkillIconsSubValidator("CombatSkills"));
        }

        public IEnumerator StartValidation()
        {
            InitValidators();
            foreach (IIconSubValidator subVal in _iconValidators)
            {
                // When a Unity coroutine yields an IEnumerator, it runs that as a nested coroutine
                // and resumes here only after it finishes. This keeps the sub-validators
                // sequential.
                yield return subVal.StartValidation();
            }
            yield return null;
        }
    }
}
