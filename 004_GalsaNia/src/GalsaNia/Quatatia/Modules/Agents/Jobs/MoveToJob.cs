/*
 * A job that moves an agent to a single destination. Start hands the target node, the speed and an
 * optional final rotation to the agent controller, which later calls back on arrival or on cancel.
 * Unless the job is paused, either callback sets DoneForced, which IsDone reports. Pause stops the
 * controller, and Resume re-issues the same target by calling Start again. Subclasses override
 * OnTargetReached to add work on arrival.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Terrain.Navigation;
using System;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agents.Jobs
{
    public class MoveToJob : IBehaviourJob, IPausableBehaviourJob
    {
        private NavigationNode _targetNode;
        private MoveSpeed _speed;
        private bool _rotateToTarget;
        private Vector3 _targetRotation;

        /// <summary>
        /// Protected so that subclass callbacks can skip completion while the job is paused.
        /// </summary>
        protected bool _paused;

        /// <summary>
        /// Invoked on arrival whether or not the job is paused, but never on cancel.
        /// </summary>
        public Action OnFinished;

        public MoveToJob(NavigationNode targetNode, MoveSpeed speed)
        {
            _targetNode = targetNode;
            JobStarted = false;
            _speed = speed;
            _rotateToTarget = false;
            _paused = false;
        }

        /// <summary>
        /// This overload makes the controller finish facing the given rotation.
        /// </summary>
        public MoveToJob(NavigationNode targetNode, Vector3 targetRotation, MoveSpeed speed)
        {
            _targetNode = targetNode;
            JobStarted = false;
            _speed = speed;
            _rotateToTarget = true;
            _targetRotation = targetRotation;
        }

        public NavigationNode TargetNode
        {
            get { return _targetNode; }
        }

        public string ForcedNextAnimation { get; set; }

        public bool JobStarted { get; set; }

        public bool DoneForced { get; set; }

        public Vector3 GetJobDirection()
        {
            return Vector3.zero;
        }

        public void Start(GameEntity entity, IAgentController animator)
        {
            JobStarted = true;
            // The lambda captures the controller, so the virtual arrival handler, including any
            // override, receives it.
            Action onTargetReached = () =>
            {
                this.OnTargetReached(animator);
            };

            if (!_rotateToTarget)
            {
                animator.SetMovementTarget(_targetNode, _speed, onTargetReached, OnMoveCanceled);
            }
            else
            {
                animator.SetMovementTarget(_targetNode, _targetRotation, _speed, onTargetReached, OnMoveCanceled);
            }
        }

        protected virtual void OnMoveCanceled()
        {
            // A cancel that arrives while paused does not end the job, so Resume can restart the
            // movement.
            if (!_paused)
            {
                DoneForced = true;
            }
        }

        protected virtual void OnTargetReached(IAgentController animator)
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

        public void Stop(GameEntity entity, IAgentController animator)
        {
        }

        public bool IsDone(GameEntity entity, IAgentController animator)
        {
            return DoneForced;
        }

        public void Update(GameEntity entity, IAgentController animator, float dtime)
        {

        }

        public void Pause(GameEntity entity, IAgentController controller)
        {
            if (!_paused)
            {
                _paused = true;
                controller.StopMovement();
            }
        }

        public void Resume(GameEntity entity, IAgentController controller)
        {
            if (_paused)
            {
                _paused = false;
                // Start sets JobStarted again and registers fresh callbacks with the controller.
                Start(entity, controller);
            }
        }
    }
}
