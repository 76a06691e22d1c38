/*
 * Walks an owner back to a fixed cell whenever its job queue is empty and it has strayed more than
 * a maximum cell distance from that cell.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agents.Behaviours
{
    public class StayNearPositionBehaviour : IAgentBehaviour
    {

        private readonly float _maxDistance;
        private readonly Cell _stayPosition;

        private readonly ITerrain _terrain;

        public StayNearPositionBehaviour(Cell stayPosition, float maxDistance, ITerrain terrain)
        {
            _stayPosition = stayPosition;
            _maxDistance = maxDistance;
            _terrain = terrain;
        }

        public void FillQueue(Queue<IBehaviourJob> AnimationJobs, GameEntity Owner, float dtime, IAgentController ctrl)
        {
            // The comparison is strict: with maxDistance 2, a distance of 2 stays put and a
            // distance of 3 starts the walk. Nothing is queued when the target node is missing or
            // blocked, so the check repeats on the next call.
            if (AnimationJobs.Count == 0 && Owner.Spatial.Cell.Distance(_stayPosition) > _maxDistance)
            {
                var navigationNode = _terrain.GetNavigationNode(_stayPosition);
                if (navigationNode != null && !navigationNode.Blocked) 
                {
                    AnimationJobs.Enqueue(new MoveToJob(navigationNode, MoveSpeed.Walk));
                }
            }
        }

        public void ResetTime()
        {
        }
    }
}
