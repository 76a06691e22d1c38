/*
 * Base class for validation passes that run as a Unity coroutine and draw their status with IMGUI.
 * `StartValidation` waits until `IsInitialized` returns true, then checks the elements from
 * `GetElementsToTest` one per frame. It records failures and a progress string and ends in success
 * or error. `DrawStatus` renders the name and then the progress, the success line, or each failed
 * element through `DrawFailed`. Subclasses supply the name, the readiness check, the elements and
 * the per-element test.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Validation
{
	public abstract class AbstractValidator<T> : IValidation where T: class
	{
	    protected ValidationState _currentValidationState;

	    protected string _currentStatus;

		protected abstract string GetName();

		protected abstract bool IsInitialized();

		public abstract List<T> GetElementsToTest();

		public abstract bool ValidateElement(T element);

		public abstract string DrawFailed(T element);

		/// <summary>
		/// Reused across runs and cleared at the start of each validation.
		/// </summary>
		private readonly List<T> _failed=new List<T>();

        public void DrawStatus()
        {
			GUILayout.Label(GetName(), ValidationGUI.GetValidationGUIStyle(ValidationStyle.normal));
			// The waiting state draws only the name line.
			switch (_currentValidationState)
			{
			    case ValidationState.testing:
					GUILayout.Label(GetName() + _currentStatus, ValidationGUI.GetValidationGUIStyle(ValidationStyle.normal));
			        break;
			    case ValidationState.success:
					GUILayout.Label(GetName() + " success", ValidationGUI.GetValidationGUIStyle(ValidationStyle.success));
			        break;
			    case ValidationState.error:
					GUILayout.Label(GetName() + " failed", ValidationGUI.GetValidationGUIStyle(ValidationStyle.error));
                    GUILayout.Label("Failed:", ValidationGUI.GetValidationGUIStyle(ValidationStyle.error));
			        foreach (var item in _failed)
                    {
						GUILayout.Label("-" + DrawFailed(item), ValidationGUI.GetValidationGUIStyle(ValidationStyle.error));
                    }
			        break;
			}
		}  
	
	    public System.Collections.IEnumerator StartValidation()
		{
			_currentValidationState = ValidationState.waiting;
            // Yields one frame at a time until the subclass reports it is ready.
            while (!IsInitialized())
            {
                yield return null;
            }
			// Cleared only after initialization, so a previous run's failures stay drawable while
			// waiting.
			_failed.Clear();
            List<T> toTest = GetElementsToTest();
            _currentValidationState = ValidationState.testing;
            int current = 0;
            foreach (var element in toTest)
            {
                current++;
				// For example, the third of ten elements shows "3/10".
				_currentStatus = current + "/" + toTest.Count;

                if (!ValidateElement(element))
                {
                    _failed.Add(element);
                }
                // Yields after every element, so validation takes at least one frame per element.
                yield return null;
            }
            // An empty element list ends in success.
            if (_failed.Count > 0)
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
