/*
 * Makes an owner run away from a chaser once the chaser is within FLEEING_DISTANCE cells, and
 * publishes an EntityFleeingChangedMessage on the bus each time the fleeing state turns on or off.
 * Work is done only when the job queue is empty, so a queued escape step finishes before the next
 * one is chosen. The escape target is an unblocked neighbour of the owner's node. Neighbours
 * farthest in straight-line distance from the chaser's node are tried first, and the first one the
 * path finder can reach is taken.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Agents.Behaviours.Messages;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agents.Behaviours
{
    public class FleeingBehaviour : IAgentBehaviour
    {
        /// <summary>
        /// The comparison with Cell.Distance includes the limit, so a chaser exactly 3 away already
        /// starts the flight.
        /// </summary>
        public const int FLEEING_DISTANCE = 3;

        private GameEntity _chaser;
        private readonly PathFinder _pathFinder = new PathFinder();

        /// <summary>
        /// Remembers the last published state, so a message goes out only on a change and not on
        /// every tick.
        /// </summary>
        private bool _fleeing = false;
        private readonly IMessageBus _bus;
        private readonly ITerrain _terrain;

        public FleeingBehaviour(IMessageBus messageBus, ITerrain terrain)
        {
            _bus = messageBus;
            _terrain = terrain;
        }

        public GameEntity Chaser
        {
            get
            {
                return _chaser;
            }
            set
            {
                _chaser = value;
            }
        }

        public void FillQueue(Queue<IBehaviourJob> animationJobs, GameEntity owner, float dtime, IAgentController ctrl)
        {
            if (animationJobs.Count == 0)
            {
                // A null chaser falls through to the else branch and ends any flight in progress.
                if (Chaser != null && Chaser.Spatial.Cell.Distance(owner.Spatial.Cell) <= FLEEING_DISTANCE)
                {
                    // sending fleeing message
                    if (!_fleeing)
                    {
                        _fleeing = true;
                        _bus.Publish(new EntityFleeingChangedMessage(this, owner, _fleeing));
                    }

                    // If no node is found, the state stays fleeing and the search repeats on the
                    // next call while the queue is empty.
                    NavigationNode fleeingNode = GetNodeAwayFromChaser(owner);
                    if (fleeingNode != null)
                    {
                        animationJobs.Enqueue(new MoveToJob(fleeingNode, MoveSpeed.Run));
                    }
                }
                else // not flee anymore!
                {
                    if (_fleeing)
                    {
                        _fleeing = false;
                        _bus.Publish(new EntityFleeingChangedMessage(this, owner, _fleeing));
                    }
                }
            }
        }

        private NavigationNode GetNodeAwayFromChaser(GameEntity owner)
        {
            NavigationNode ownerNode = _terrain.GetNavigationNode(owner.Spatial.Cell);
            NavigationNode chaserNode = _terrain.GetNavigationNode(Chaser.Spatial.Cell);

            NavigationNode nodeAway = null;
            NavigationNode moveToNode = null;

            if (ownerNode != null && chaserNode != null)
            {
                nodeAway = ownerNode;
                // With a limit of 1 the loop runs once, so the result is a direct neighbour of the
                // owner's node, or null if none qualifies.
                const int maxDistanceFromOwner = 1;
                for (int i = 0; i < maxDistanceFromOwner; ++i)
                {
                    if (nodeAway != null)
                    {
                        moveToNode = nodeAway;
                        nodeAway = FindNextNodeInOppositeDirection(nodeAway, chaserNode);
                    }
                }

                moveToNode = nodeAway;
            }

            return moveToNode;
        }

        private NavigationNode FindNextNodeInOppositeDirection(NavigationNode startNode, NavigationNode chaserNode)
        {
            // Example: with the owner at (5,5,0) and the chaser at (3,5,0), neighbour (6,5,0),
            // which is 3 away from the chaser, ranks before (4,5,0), which is 1 away.
            IOrderedEnumerable<NavigationNode> orderNeighbours = startNode.Neighbours.Where(each => !each.Blocked)
                                                                        .OrderByDescending(item => (GetDistanceToNode(item, chaserNode)));

            foreach (NavigationNode each in orderNeighbours)
            {
                // Candidates that the path finder cannot reach from the start node are passed
                // over.
                if (_pathFinder.Find(startNode, each))
                {
                    return each;
                }
            }

            return null;
        }

        private float GetDistanceToNode(NavigationNode v1, NavigationNode v2)
        {
            // Plain Euclidean distance between node coordinates, used only for ranking the
            // neighbours.
            Vector3 vector = new Vector3(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
            return Mathf.Sqrt(vector.x * vector.x + vector.y * vector.y + vector.z * vector.z);
        }



        public void ResetTime()
        {

        }
    }
}
