/*
 * Checks that the icons referenced by four fixed combat skill actions can be found. Each action's
 * normal and high-resolution icon names are collected, so eight names are tested. Each name is
 * both the text shown in the report and the key passed to IconUtils.GetIcon.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Combat.Skills.Actions;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Validation.Validators
{
    public class CombatSkillIconsSubValidator : IconSubValidator<string>
    {
        /// <summary>
        /// The base receives null, and _myObjects is filled at the end of this constructor, so the
        /// list exists before any StartValidation call. If different actions share a name, it stays
        /// in the list twice and is tested twice.
        /// </summary>
        public CombatSkillIconsSubValidator(string validationname, string inactiveAppendix = null) : base(validationname, null, inactiveAppendix)
        {
            List<string> icons = new List<string>();
            //get ingameData
            List<ISkillAction> actions = new List<ISkillAction>() { new DealDamageAction(), new HealFixedEnergyAction(), new HealAction(), new HealFixedAction() };
            List<string> actualIcons = new List<string>();
            foreach(ISkillAction action in actions)
            {
                actualIcons.Add(action.GetUIData().IconName);
                actualIcons.Add(action.GetUIData().IconNameHighRes);
            }

            _myObjects = actualIcons;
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
