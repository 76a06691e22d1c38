/*
 * Base for objects that wait on a set of conditions. Register hooks each condition's fulfilled
 * event and registers the condition. Every fulfilled event re-checks all conditions and calls
 * OnAllConditionsFulfilled only when each reports Fulfilled. ResetConditions re-registers the
 * conditions so their progress starts over.
 */
namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public abstract class ConditionValidator
	{

		protected abstract ICondition[] GetConditions();
		protected abstract void OnAllConditionsFulfilled();

		public void Register()
		{
			foreach (ICondition condition in GetConditions()) {
				condition.OnFullfilled += OnConditionFulfilled;
				condition.Register ();
			}
		}

		public void DeRegister()
		{
			foreach (ICondition condition in GetConditions()) {
				condition.OnFullfilled -= OnConditionFulfilled;
				condition.DeRegister ();
			}
		}

		private void OnConditionFulfilled(ICondition sender)
		{
			CheckAllFullfilled();

		}

		private void CheckAllFullfilled ()
		{
			bool allFullfilled = true;
			foreach (ICondition condition in GetConditions()) {
				allFullfilled = allFullfilled && condition.Fulfilled;
			}
			if (allFullfilled) {
				OnAllConditionsFulfilled ();
			}
		}

		public void ResetConditions()
		{
			foreach (ICondition condition in GetConditions()) {
				// The handler stays detached during re-registration because Register refreshes
				// progress and may raise OnFullfilled; the single check at the end then evaluates
				// the whole set once.
				condition.OnFullfilled -= OnConditionFulfilled;
				condition.DeRegister ();
				condition.Register ();
				//progress reset after register, if antother condition is in the same frame, the register lable before would call OnFullfilled etc...
				condition.OnFullfilled += OnConditionFulfilled;
			}
			// If there are no conditions the flag stays true, so this call fires
			// OnAllConditionsFulfilled.
			CheckAllFullfilled();
		}
	}
}
