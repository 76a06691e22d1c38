/*
 * Trigger action that turns on the advisor's following. It finds the first
 * KeepInProximityBehaviour among the agent behaviours of AdvisorModule.Instance's owner and calls
 * Enable on it, so the advisor entity must exist when it runs.
 */
using System.Linq;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [System.Serializable]
    public class AdvisorStartFollowingAction : VOAction
	{
		public AdvisorStartFollowingAction ()
		{
		}

		public override void Execute(System.Collections.Generic.Dictionary<GlobalActionParam, object> globalActionParams)
		{
            KeepInProximityBehaviour behaviour = Advisor.AdvisorModule.Instance.Owner.GetModule<Agents.AgentModule>().Behaviours.FirstOrDefault(b => b is KeepInProximityBehaviour) as KeepInProximityBehaviour;
            behaviour.Enable();
        }
	}
}
