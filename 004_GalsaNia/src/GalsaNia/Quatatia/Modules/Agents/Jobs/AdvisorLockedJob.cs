/*
 * A queued job that parks an agent at a pot entity and keeps it there until the advisor reports
 * Unlocked. Start walks the agent to the pot's cell, makes the pot's animation follow the agent's
 * AAC, and switches the agent to the pot visual state. The job ends only when IsDone sees the
 * advisor unlocked.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Advisor;

namespace GalsaNia.Quatatia.Modules.Agents.Jobs
{
    public class AdvisorLockedJob : IBehaviourJob
    {
        private GameEntity _potEntity;
        private IAdvisor _advisor;

        public AdvisorLockedJob(GameEntity potEntity, IAdvisor advisor)
        {
            _potEntity = potEntity;
            _advisor = advisor;
            JobStarted = false;
        }

        public bool JobStarted { get; set; }

        public bool DoneForced { get; set; }

        public object AnimationJobs { get; private set; }

        public void Start(GameEntity entity, IAgentController animator)
        {
            JobStarted = true;
            // With no pot entity, the job simply waits in place for the unlock.
            if (_potEntity != null)
            {
                animator.MoveToCell(_potEntity.Spatial.Cell);
                _potEntity.GetModule<AnimationModule>().SetMasterController(animator.AAC);
                animator.AAC.SetVisualState("pot");
            }
        }

        public void Stop(GameEntity entity, IAgentController animator)
        {
        }

        public bool IsDone(GameEntity entity, IAgentController animator)
        {
            return _advisor.Unlocked;
        }

        public void Update(GameEntity entity, IAgentController animator, float dtime)
        {
        }
    }
}
