/*
 * Moves an entity to a waypoint named by id, resolving the node through the ITerrain service only
 * when the job starts. It also recentres the entity's VillagerBehaviour on the waypoint, so later
 * wandering happens there. On arrival it publishes a WaypointReachedMessage on the message bus and
 * then reports done. A cancelled move reports done without the message.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Agents.Jobs.Messages;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using System;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agents.Jobs
{
    public class MoveToWaypointJob : IBehaviourJob
    {
        private NavigationNode _targetNode;
        private MoveSpeed _speed;
        private bool _rotateToTarget;
        private string _waypointId;
        private GameEntity _entity;

        /// <summary>
        /// The stored entity goes into the message, while the recentring uses the entity passed to
        /// Start.
        /// </summary>
        public MoveToWaypointJob(GameEntity entity, MoveSpeed speed, string waypointId)
        {            
            JobStarted = false;
            _speed = speed;
            _rotateToTarget = false;
            _waypointId = waypointId;
            _entity = entity;
        }

        public string ForcedNextAnimation { get; set; }

        public bool JobStarted { get; set; }

        public bool DoneForced { get; set; }


        public void Start(GameEntity entity, IAgentController animator)
        {
            JobStarted = true;
            Action onTargetReached = () =>
            {
                this.OnTargetReached(animator);
            };

            _targetNode = ServiceLocator.Instance.GetService<ITerrain>().GetNavigationNodeForWaypoint(_waypointId);
            // The cell is built from the node with Y and Z swapped and Z negated plus one. For
            // example, a node at X 4, Y 0, Z -3 gives GetCell(4, 4, 0).
            Cell cell = Cell.GetCell((int)_targetNode.X, -_targetNode.Z + 1, (int)_targetNode.Y);

            // Only entities whose agent module holds a VillagerBehaviour are recentred; other
            // entities just walk.
            if (entity.HasModule<AgentModule>() && entity.GetModule<AgentModule>().GetBehaviour<VillagerBehaviour>()!=null)
            {
                entity.GetModule<AgentModule>().GetBehaviour<VillagerBehaviour>().ChangeCenter(cell);
            }

            if (!_rotateToTarget)
            {
                animator.SetMovementTarget(_targetNode, _speed, onTargetReached, OnMoveCanceled);
            }
            else
            {
                animator.SetMovementTarget(_targetNode, Vector3.zero, _speed, onTargetReached, OnMoveCanceled);
            }
        }

        protected virtual void OnMoveCanceled()
        {
            DoneForced = true;
        }

        protected virtual void OnTargetReached(IAgentController animator)
        {
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new WaypointReachedMessage(this, _entity, _waypointId));
            DoneForced = true;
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
    }
}
