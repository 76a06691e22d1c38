/*
 * Shared engine for icon checks. Subclasses supply the elements and say how to describe an element
 * and load its sprite. StartValidation walks the elements as a coroutine, and DrawStatus renders
 * whatever state that walk has reached. Progress text, the missing-icon list and the state live in
 * fields, so drawing during a run shows the element being tested. Once the run finishes, it shows
 * success or the list of failures.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Validation.Validators
{
    public abstract class IconSubValidator<T> : IIconSubValidator where T : class
    {
        private ValidationState _currentValidationState;
        private string _currentStatus;

        string _validationname;
        protected IEnumerable<T> _myObjects;
        /// <summary>
        /// Holds the info string of every element whose sprite came back null. It is cleared at the
        /// start of each run.
        /// </summary>
        private List<string> _missingIcons = new List<string>();
        protected abstract string GetInfoForElement(T element);
        protected abstract Sprite GetSpriteForElement(T element);

        /// <summary>
        /// objectsToTest may be null when a subclass assigns _myObjects in its own constructor. The
        /// list must be set before StartValidation enumerates it.
        /// </summary>
        public IconSubValidator(string validationname, IEnumerable<T> objectsToTest, string inactiveAppendix = null)
        {
            _validationname = validationname;
            _myObjects = objectsToTest;
        }

        public void DrawStatus()
        {
            switch (_currentValidationState)
            {
                case ValidationState.testing:
                    GUILayout.Label(_validationname + ":" + _currentStatus, ValidationGUI.GetValidationGUIStyle(ValidationStyle.normal));
                    break;
                case ValidationState.success:
                    GUILayout.Label(_validationname + ": success", ValidationGUI.GetValidationGUIStyle(ValidationStyle.success));
                    break;
                case ValidationState.error:
                    GUILayout.Label(_validationname + ": failed", ValidationGUI.GetValidationGUIStyle(ValidationStyle.error));
                    // In the error state the header is followed by one "-name" line per missing
                    // icon.
                    GUILayout.Label("Missing icons:", ValidationGUI.GetValidationGUIStyle(ValidationStyle.error));
                    foreach (string info in _missingIcons)
                    {
                        GUILayout.Label("-" + info, ValidationGUI.GetValidationGUIStyle(ValidationStyle.error));
                    }
                    break;
            }
        }

        /// <summary>
        /// Yields once per element, so long lists are spread over frames. For example, three
        /// elements with the second sprite missing leave _missingIcons holding that one entry, and
        /// the state becomes error after the last element.
        /// </summary>
        public IEnumerator StartValidation()
        {
            _missingIcons.Clear();
            _currentValidationState = ValidationState.testing;
            foreach (T templ in _myObjects)
            {
                _currentStatus = "Testing:" + GetInfoForElement(templ);
                Sprite icon = GetSpriteForElement(templ);
                // UnityEngine.Object equality also treats a destroyed sprite as null, so it too
                // counts as missing.
                if (icon == null)
                {
                    _missingIcons.Add(GetInfoForElement(templ));
                }
                yield return null;
            }
            _currentValidationState = (_missingIcons.Count > 0) ? ValidationState.error : ValidationState.success;
            yield return null;
        }
    }
}
