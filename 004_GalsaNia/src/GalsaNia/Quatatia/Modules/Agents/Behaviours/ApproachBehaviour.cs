/*
 * Moves an owner one walking step at a time toward a target entity while the target lies inside an
 * awareness ring but outside an approach ring. Each FillQueue call runs a new path search from the
 * current cells and queues only the next node, so the route is re-planned as either entity moves.
 * An optional predicate on the target's cell can block the approach, and the forbidden-node flags
 * are handed to the path finder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;
using GalsaNia.Core.Game;

namespace GalsaNia.Quatatia.Modules.Agents.Behaviours
{
    public class ApproachBehaviour : INavNodeBehaviour
    {
        private readonly PathFinder _pathFinder = new PathFinder();
        /// <summary>
        /// Both radii are stored squared so they compare directly with sqrMagnitude without a
        /// square root; for example, an awareness of 5 is stored as 25.
        /// </summary>
        private readonly float _awarenessDistanceSqr;
        private readonly float _approachDistanceSqr;
        private short _forbiddenNodes;
        private readonly ITerrain _terrain;
        private readonly GameEntity _targetEntity;
        private readonly Func<Cell, bool> _approachCondition;

        public ApproachBehaviour(ITerrain terrain, GameEntity targetEntity, float approachDistance, float awarenessDistance, Func<Cell, bool> approachCondition = null)
        {
            _terrain = terrain;
            _targetEntity = targetEntity;
            _approachCondition = approachCondition;
            _awarenessDistanceSqr = awarenessDistance * awarenessDistance;
            _approachDistanceSqr = approachDistance * approachDistance;
        }

        public virtual void FillQueue(Queue<IBehaviourJob> jobs, GameEntity owner, float dtime, IAgentController ctrl)
        {
            Cell ownerPos = owner.Spatial.CenterCell;
            Cell targetPos = _targetEntity.Spatial.CenterCell;
            if (ownerPos != targetPos && (_approachCondition == null || _approachCondition(targetPos)))
            {
                float squaredistance = (targetPos.ToWorldPos() - ownerPos.ToWorldPos()).sqrMagnitude;
                if (squaredistance <= _awarenessDistanceSqr && squaredistance > _approachDistanceSqr)
                {
                    NavigationNode ownerNode = _terrain.GetNavigationNode(ownerPos);
                    NavigationNode targetNode = _terrain.GetNavigationNode(targetPos);

                    // The search limit is half the squared awareness distance, truncated: an
                    // awareness of 5 gives (int)(0.5 * 25) = 12.
                    if (targetNode != null && _pathFinder.Find(ownerNode, targetNode, null, (int)(0.5f * _awarenessDistanceSqr), _forbiddenNodes))
                    {
                        var nodes = _pathFinder.GetPath().ToList();
                        // The path's first element is skipped and only the one after it is queued
                        // as a walk, so a path of a single node queues nothing.
                        if (nodes.Count() > 1)
                            jobs.Enqueue(new MoveToJob(nodes.ElementAt(1), MoveSpeed.Walk));
                    }
                }
            }
        }

        public void ResetTime()
        {
        }

        public void SetForbiddenNodes(short flags)
        {
            _forbiddenNodes = flags;
        }
    }
}
