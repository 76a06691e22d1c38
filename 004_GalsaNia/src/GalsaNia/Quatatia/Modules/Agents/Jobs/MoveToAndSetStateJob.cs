/*
 * Walks to a node with a target rotation and, once there, switches the agent to a given visual
 * state. The base handler runs first, so OnFinished fires, and DoneForced is set unless the job is
 * paused, before the state changes.
 */
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agents.Jobs
{
    public class MoveToAndSetStateJob : MoveToJob
    {
        private string _targetState;

        public MoveToAndSetStateJob(string targetState, NavigationNode targetNode, Vector3 targetRotation, MoveSpeed speed) : base (targetNode, targetRotation, speed)
        {
            _targetState = targetState;
        }

        protected override void OnTargetReached(IAgentController animator)
        {
            base.OnTargetReached(animator);
            animator.SetVisualState(_targetState);
        }
    }
}
