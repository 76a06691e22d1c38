/*
 * Trigger action that unlocks the advisor by creating and executing a new UnlockAdvisorCommand on
 * every call.
 */
using GalsaNia.Quatatia.Modules.Advisor.Commands;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [System.Serializable]
    public class UnlockAdvisorAction : VOAction
	{
		public UnlockAdvisorAction ()
		{
		}

        public override void Execute(System.Collections.Generic.Dictionary<GlobalActionParam, object> globalActionParams)
        {
            UnlockAdvisorCommand command = new UnlockAdvisorCommand();
            command.Execute();
        }
    }
}
