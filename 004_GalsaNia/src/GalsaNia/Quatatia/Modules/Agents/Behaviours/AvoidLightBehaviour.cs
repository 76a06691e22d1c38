/*
 * Makes an agent standing in an unlocked area run to the nearest locked node within a maximum
 * distance. A breadth-first walk starts at the owner's navigation node and spreads only through
 * unblocked, unlocked neighbours within range. Every locked neighbour it meets is a candidate, and
 * the one with the smallest straight-line distance from the owner's node wins. Nothing is queued
 * when the owner has no node or no candidate is found.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agents.Behaviours
{
    public class AvoidLightBehaviour : IAgentBehaviour
    {
        private readonly ITerrain _terrain;
        private readonly IExtensionManager _extensionManager;
        /// <summary>
        /// Squared so it compares with sqrMagnitude: a maxDistance of 4 allows nodes up to 16
        /// squared units away.
        /// </summary>
        private readonly float _maxDistanceSqr;

        public AvoidLightBehaviour(ITerrain terrain, IExtensionManager extensionManager, float maxDistance)
        {
            _terrain = terrain;
            _extensionManager = extensionManager;
            _maxDistanceSqr = maxDistance * maxDistance;
        }

        private class Candidate
        {
            public float DistanceSqr;
            public NavigationNode Node;
        }


        public void FillQueue(Queue<IBehaviourJob> jobs, GameEntity owner, float dtime, IAgentController ctrl)
        {
            var cell = owner.Spatial.Cell;
            // if we are in the dark we do not need to avoid the light
            if (_extensionManager.IsPositionUnlocked(cell.X, cell.Y))
            {
                NavigationNode ownerNode = _terrain.GetNavigationNode(cell);

				if(ownerNode != null)
				{
	                Queue<NavigationNode> queue = new Queue<NavigationNode>();
	                var visited = new HashSet<NavigationNode>();
	
	                var bestCandidate = new Candidate
	                {
	                    DistanceSqr = float.PositiveInfinity,
	                };
                
	                queue.Enqueue(ownerNode);
	                while (queue.Count > 0)
	                {
	                    var item = queue.Dequeue();
	                    visited.Add(item);
	                    foreach (var neighbour in item.Neighbours)
	                    {
	                        // Skipping nodes that are already queued or visited means each node is
	                        // expanded at most once.
	                        if (queue.Contains(neighbour) || visited.Contains(neighbour) || neighbour.Blocked)
	                            continue;
	
	                        // Distance is measured in a straight line from the owner's node
	                        // centre, not along the walked route, and this one range limits both
	                        // expansion and candidates.
	                        var distanceSqr = (ownerNode.Center - neighbour.Center).sqrMagnitude;
	                        if (distanceSqr > _maxDistanceSqr)
	                            continue;
	                        var neighbCell = ((Vector3)neighbour.Center).FromWorldCell();
	                        if (_extensionManager.IsPositionUnlocked(neighbCell.X, neighbCell.Y))
	                        {
	                            queue.Enqueue(neighbour);
	                            continue;
	                        }
	                        
	                        // Locked nodes are never expanded. Only the nearest one is kept, and
	                        // on a tie the first one found stays.
	                        if (distanceSqr < bestCandidate.DistanceSqr)
	                        {
	                            bestCandidate.DistanceSqr = distanceSqr;
	                            bestCandidate.Node = neighbour;
	                        }
	                    }
	                }
	
	                if (bestCandidate.Node != null)
	                    jobs.Enqueue(new MoveToJob(bestCandidate.Node, MoveSpeed.Run));
				}
            }
        }

        public void ResetTime()
        {
        }
    }
}
