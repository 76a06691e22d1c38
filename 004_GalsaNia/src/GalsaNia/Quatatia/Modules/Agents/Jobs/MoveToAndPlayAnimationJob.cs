/*
 * A walk-then-animate job that reuses MoveToJob's movement and, on arrival, plays a named special
 * animation. With a name, the job finishes only when the animation calls back. The paused check
 * and the OnFinished call mirror the base arrival handler, so callers get the same completion
 * signals either way.
 */
using GalsaNia.Animations;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agents.Jobs
{
    public class MoveToAndPlayAnimationJob : MoveToJob
    {
        private string _animationName;

        public MoveToAndPlayAnimationJob(NavigationNode targetNode, MoveSpeed speed, string animationName = "") : base (targetNode, speed)
        {
            _animationName = animationName;
            JobStarted = false;
        }

        public MoveToAndPlayAnimationJob(NavigationNode targetNode, Vector3 targetRotation, MoveSpeed speed, string animationName = "") : base (targetNode, targetRotation, speed)
        {
            _animationName = animationName;
            JobStarted = false;
        }

        /// <summary>
        /// With no animation name the job hands arrival over to the base handler.
        /// </summary>
        protected override void OnTargetReached(IAgentController animator)
        {
            if(!string.IsNullOrEmpty(_animationName))
                animator.PlaySpecialAnimation(_animationName, OnAnimDone);
            else
                base.OnTargetReached(animator);
        }

        /// <summary>
        /// The AnimationResult is ignored, so any result counts as completion. If the job was
        /// paused in the meantime it is not marked done, and Resume starts the movement again.
        /// </summary>
        private void OnAnimDone(AnimationResult result)
        {
            if (!_paused)
            {
                DoneForced = true;
            }

            if (OnFinished != null)
            {
                OnFinished();
            }
        }
    }
}
