/*
 * Scans every task template's reward actions and flags any whose amount is zero or negative.
 * StartValidation walks the task templates one per frame and reads an Amount or amount property by
 * reflection from each action, whatever its type. DrawStatus shows progress, success, or the
 * collected failure lines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Triggers.Actions;

namespace GalsaNia.Quatatia.Modules.Validation.Validators
{
    public class TaskValidator : IValidation
    {
        private ValidationState _currentValidationState;
        private string _currentStatus;
        /// <summary>
        /// One entry per offending action, so a task with two bad rewards is listed twice.
        /// </summary>
        private List<string> _failedTasks = new List<string>();

        public TaskValidator() { }

        public void DrawStatus()
        {
            GUILayout.Label("Tasks:", ValidationGUI.GetValidationGUIStyle(ValidationStyle.normal));
            switch (_currentValidationState)
            {
                case ValidationState.testing:
                    GUILayout.Label("Tasks:" + _currentStatus, ValidationGUI.GetValidationGUIStyle(ValidationStyle.normal));
                    break;
                case ValidationState.success:
                    GUILayout.Label("Tasks: success", ValidationGUI.GetValidationGUIStyle(ValidationStyle.success));
                    break;
                case ValidationState.error:
                    GUILayout.Label("Tasks: failed", ValidationGUI.GetValidationGUIStyle(ValidationStyle.error));
                    GUILayout.Label("Failed Tasks:", ValidationGUI.GetValidationGUIStyle(ValidationStyle.error));
                    foreach (string info in _failedTasks)
                    {
                        GUILayout.Label("-" + info, ValidationGUI.GetValidationGUIStyle(ValidationStyle.error));
                    }
                    break;
            }
        }

        public IEnumerator StartValidation()
        {
            _failedTasks.Clear();
            // The cast requires the registered ITaskManager to be the concrete TaskManager,
            // because the loop below dereferences manager directly.
            TaskManager manager = ServiceLocator.Instance.GetService<ITaskManager>() as TaskManager;
            _currentValidationState = ValidationState.testing;
            foreach (ITaskTemplate task in manager.GetTemplates())
            {
                _currentStatus = task.Id.Value;
                foreach (VOAction action in task.RedeemInfo.Actions)
                {
                    // GetProperty without binding flags finds only public properties and matches
                    // case-sensitively, hence the second lookup for lower-case "amount". Actions
                    // with neither property are not checked.
                    var info = action.GetType().GetProperty("Amount");
                    if (info == null)
                        info = action.GetType().GetProperty("amount");
                    if (info != null)
                    {
                        // The property must hold an int, since unboxing any other type throws. For
                        // example, Amount = 0 or -5 records a failure, while 1 passes.
                        int amount = (int)info.GetValue(action, null);
                        if (amount <= 0)
                        {
                            _failedTasks.Add(task.Id.Value + ":Some reward has a wrong value (<=0)");
                        }
                    }
                }
                // One frame per task lets the status line show the task currently being tested.
                yield return null;
            }
            if (_failedTasks.Count > 0)
            {
                _currentValidationState = ValidationState.error;
            }
            else
            {
                _currentValidationState = ValidationState.success;
            }
            yield return null;
        }
    }
}
