/*
 * Debug mode for inspecting and driving the AutoAnimationController components in the loaded
 * scene. UpdateControllers collects them on construction and on each Show and selects the first
 * one. Every selection goes through SetSelectedController, which caches that controller's
 * DebugInfo alongside it. The scroll area offers a name filter with previous and next buttons over
 * the filtered list. It then lists each visual state and its animations as buttons that call
 * SetVisualState or PlayAnimation, highlighting the current ones, while joystick buttons cycle
 * through the unfiltered list and a gizmo marks the selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalsaNia.Animations;
using GalsaNia.Animations.Config;
using UnityEngine;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
    public class AutoAnimationDebugMode : AbstractDebugMode
    {
        public AutoAnimationDebugMode()
        {
            UpdateControllers();
        }

        public override DebugViewCategory Category
        {
            get { return DebugViewCategory.Test; }
        }

        public override string Name
        {
            get
            {
                return "AutoAnimation";
            }
        }

        public override string Description
        {
            get
            {
                return "Allows you to play animations and set states";
            }
        }

        public override int Priority
        {
            get
            {
                return 100;
            }
        }

        #region Fields

        /// <summary>
        /// Both selection fields are set together in SetSelectedController and are null together
        /// when nothing is selected.
        /// </summary>
        private AutoAnimationController _selectedController;
        private AutoAnimationDebugInfo _selectedDebugInfo;

        private List<AutoAnimationController> _controllers = new List<AutoAnimationController>();
        /// <summary>
        /// Cache of controllers whose name contains _filter; null marks it for rebuilding on the
        /// next read.
        /// </summary>
        private List<AutoAnimationController> _filteredControllers;
        private string _oldFilter = String.Empty;
        private string _filter = String.Empty;

        #endregion
        #region DebugMode
        public override void Show()
        {
            base.Show();
            UpdateControllers();
            // Clearing the cache and setting _oldFilter to null makes the next draw see a changed
            // filter, so the freshly found controllers are filtered and the selection is checked
            // again.
            _filteredControllers = null;
            _oldFilter = null;
        }

        private void UpdateControllers()
        {
            // Clearing first drops controllers found on an earlier refresh, including ones
            // destroyed since then.
            _controllers.Clear();
            // FindObjectsOfType returns only active objects, so disabled controllers are not
            // listed.
            _controllers.AddRange(UnityEngine.Object.FindObjectsOfType<AutoAnimationController>());
            SetSelectedController(_controllers.FirstOrDefault());
        }

        private void SetSelectedController(AutoAnimationController controller)
        {
            _selectedController = controller;
            // A null controller has no DebugInfo to read, so the cached info is cleared as well.
            if (controller != null)
            {
                _selectedDebugInfo = controller.DebugInfo;
            }
            else
            {
                _selectedDebugInfo = null;
            }
        }

        public override void Update(bool viewEnabled)
        {
            base.Update(viewEnabled);
            if (viewEnabled)
            {
                // The count check prevents a modulo by zero when no controllers exist.
                if (_controllers.Count > 0)
                {
                    // The joystick buttons cycle through the full controller list and ignore the
                    // filter; with 4 controllers at index 3, (3 + 1) % 4 = 0 wraps to the first.
                    if (Input.GetKeyDown(KeyCode.JoystickButton2))
                    {
                        SetSelectedController(_controllers[(_controllers.IndexOf(_selectedController) + 1) % _controllers.Count]);
                    }

                    if (Input.GetKeyDown(KeyCode.JoystickButton3))
                    {
                        // Adding Count keeps the dividend non-negative: at index 0 with 4
                        // controllers, (0 + 4 - 1) % 4 = 3 selects the last.
                        SetSelectedController(_controllers[(_controllers.IndexOf(_selectedController) + _controllers.Count - 1) % _controllers.Count]);
                    }
                }
            }
        }

        private List<AutoAnimationController> filteredControlleres
        {
            get
            {
                if (_filteredControllers == null)
                {
                    // Matches the GameObject name case-sensitively; Show refills _controllers
                    // and clears this cache.
                    _filteredControllers = _controllers.Where(each => each.name.Contains(_filter)).ToList();
                }

                return _filteredControllers;
            }
        }
        #endregion

        public override void PrintStaticContent()
        {
        }

        public override void PrintScrollViewContent()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Filter:");
            _filter = GUILayout.TextField(_filter);
            if (_filter != _oldFilter)
            {
                _filteredControllers = null;
                _oldFilter = _filter;
                // No match clears the selection; otherwise the current controller is kept if it
                // still passes, or else the first match is taken.
                if (filteredControlleres.Count == 0)
                {
                    SetSelectedController(null);
                }
                else if (filteredControlleres.IndexOf(_selectedController) < 0)
                {
                    SetSelectedController(filteredControlleres[0]);
                }
            }
            GUILayout.EndHorizontal();
            GUILayout.Label("Selectable controllers:" + filteredControlleres.Count);

            // The controls and the state list need both a controller and its debug info, so
            // nothing below the count label is drawn without a selection.
            if (_selectedDebugInfo != null && _selectedController != null)
            {
                GUILayout.BeginHorizontal();

                if (GUILayout.Button("<", GUILayout.Width(20)))
                {
                    SetSelectedController(filteredControlleres[(filteredControlleres.IndexOf(_selectedController) + filteredControlleres.Count - 1) % filteredControlleres.Count]);
                }
                // The shown number is the zero-based index within the filtered list.
                GUILayout.Label(filteredControlleres.IndexOf(_selectedController) + ") " + _selectedController.name);
                GUILayout.FlexibleSpace();
                if (GUILayout.Button(">", GUILayout.Width(20)))
                {
                    SetSelectedController(filteredControlleres[(filteredControlleres.IndexOf(_selectedController) + 1) % filteredControlleres.Count]);
                }
                GUILayout.EndHorizontal();

                // Each state is drawn as a button followed by buttons for that state's animations.
                foreach (string each in _selectedDebugInfo.States)
                {
                    PrintState(each);
                }
            }
        }

        public override void DrawGizmos()
        {
            base.DrawGizmos();
            if (_selectedController != null)
            {
                // Wire sphere of radius 0.5 centered on the selected controller in the scene view.
                Gizmos.DrawWireSphere(_selectedController.transform.position, 0.5f);
            }
        }

        private void PrintState(string stateName)
        {
            // The state matching CurrentStateName uses the highlight color; all others use the
            // normal text color.
            var style = CreateFontStyle(14, FontStyle.Bold, _selectedDebugInfo.CurrentStateName == stateName ? FontColor.HIGHLIGHT : FontColor.TEXT, TextAnchor.MiddleLeft);
            if (GUILayout.Button(stateName, style))
            {
                _selectedController.SetVisualState(stateName, OnVisualStateComplete, false);
            }

            foreach (AutoAnimationAnimConfig each in _selectedDebugInfo.GetAnimations(stateName))
            {
                PrintAnimation(each);
            }
        }

        private void PrintAnimation(AutoAnimationAnimConfig animation)
        {
            // Animations are highlighted by reference equality with CurrentAnimation and use a
            // smaller, non-bold font than states.
            var style = CreateFontStyle(12, FontStyle.Normal, _selectedDebugInfo.CurrentAnimation == animation ? FontColor.HIGHLIGHT : FontColor.TEXT, TextAnchor.MiddleLeft);
            if (GUILayout.Button(animation.Name, style))
            {
                _selectedController.PlayAnimation(animation.Name, OnAnimationComplete, false);
            }
        }

        /// <summary>
        /// Empty completion handlers passed to PlayAnimation and SetVisualState; their results are
        /// ignored.
        /// </summary>
        private void OnAnimationComplete(AnimationResult result)
        {
        }

        private void OnVisualStateComplete(AnimationResult result)
        {
        }
    }
}
