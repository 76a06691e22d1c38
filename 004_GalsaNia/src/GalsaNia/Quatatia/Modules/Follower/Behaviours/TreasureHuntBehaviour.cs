/*
 * Agent behaviour that sends a follower digging near its leader. It counts DudeMovedMessage events
 * as steps. It acts only once enabled, with a leader, at least minSteps steps and an expired hunt
 * timer; then FillQueue picks a node near the leader, queues a point animation and a walk-and-dig
 * job, and marks the follower as en route. When the job queue is empty again, it asks
 * TreasureHuntModule to drop loot and resets the step count. FindPath and GetRandomNodeInRadius
 * rely on _owner, which FillQueue assigns before calling them.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Modules.Follower.Abilities;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Dude;
using System;
using GalsaNia.Core.Messages;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Core.Game;
using GalsaNia.Core.Util;

namespace GalsaNia.Quatatia.Modules.Follower.Behaviours
{
    public class TreasureHuntBehaviour : IDisposable, IAgentBehaviour
    {
        public TreasureHuntModule _treasureHuntModule { get; private set; }
        private readonly PathFinder _pathFinder = new PathFinder(22, 24);
        /// <summary>
        /// Set when the dig jobs are queued and cleared when the queue next drains, so that an
        /// empty queue tells FillQueue the dig has finished.
        /// </summary>
        private bool _enrouteToTreasure;
        private GameEntity _leader;
        private GameEntity _owner;
        private ITerrain _terrain;
        private float _maxDistanceRadius;
        private float _minDistanceRadius;

        private int _minSteps;
        /// <summary>
        /// Incremented once per DudeMovedMessage, even while disabled, and reset to zero after each
        /// loot attempt.
        /// </summary>
        private int _currentSteps;
        private System.Random _rand;

        private MessageSubscriptionToken _stepSubscription;

        private bool _enabled;
        private IMessageBus _bus;

        public TreasureHuntBehaviour(ITerrain terrain, TreasureHuntModule treasureHuntModule, IMessageBus bus, bool enabled = true, float maxDistanceRadius = 10, float minDistanceRadius = 3, int minSteps = 100)
        {
            _terrain = terrain;
            _maxDistanceRadius = maxDistanceRadius;
            _minDistanceRadius = minDistanceRadius;
            _rand = new System.Random();
            _treasureHuntModule = treasureHuntModule;
            _minSteps = minSteps;
            _bus = bus;
            _currentSteps = 0;

            _stepSubscription = _bus.Subscribe(new System.Action<DudeMovedMessage>(OnDudeMoved));
        }

        private void OnDudeMoved(DudeMovedMessage obj)
        {
            ++_currentSteps;
        }

        /// <summary>
        /// Euclidean distance between two nodes' coordinates; for example, (3,4,0) and (0,0,0) give
        /// 5. A null node gives 0.
        /// </summary>
        private float GetDistanceToNode(NavigationNode v1, NavigationNode v2)
        {
            if (v1 == null || v2 == null)
                return 0;

            UnityEngine.Vector3 v = new UnityEngine.Vector3(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
            return UnityEngine.Mathf.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
        }
        public void Enable(GameEntity leader)
        {
            _enabled = true;
            this._leader = leader;
        }
        public void Disable()
        {
            _enabled = false;
        }
        public void FillQueue(Queue<IBehaviourJob> AnimationJobs, GameEntity owner, float dtime, IAgentController ctrl)
        {
            // With the default minSteps of 100, nothing happens until 100 DudeMovedMessage events
            // have arrived since the last reset.
            if (!_enabled || _leader == null || _currentSteps < _minSteps)
                return;

            _owner = owner;

            if (AnimationJobs.Count == 0 && _enrouteToTreasure)
            {
                _enrouteToTreasure = false;
                // DropLoot still returns without dropping if the follower is inactive or its timer
                // hasn't run out, but the step count is reset either way.
                _treasureHuntModule.DropLoot();
                _currentSteps = 0;
            }
            else if (AnimationJobs.Count == 0 && _treasureHuntModule.Follower.Data.TreasureData.CompletionTime.GetRemainingSeconds() <= 0)
            {
                NavigationNode targetNode = GetRandomNodeInRadius();
                // With no candidate node, nothing is queued and a later call tries again.
                if (targetNode == null)
                {
                    return;
                }
                // The point animation plays before the move-and-dig job starts.
                AnimationJobs.Enqueue(new SpecialAnimationJob("default_point", false, false));
                AnimationJobs.Enqueue(new MoveToAndPlayAnimationJob(targetNode, MoveSpeed.Walk, "default_digging"));
                _enrouteToTreasure = true;
            }
        }

        /// <summary>
        /// Path length from the owner's current node to targetNode, counted in path nodes. Distance
        /// stays -1 and the result is false for a null start or target, a blocked target, or no
        /// path.
        /// </summary>
        private bool FindPath(NavigationNode targetNode, out int distance)
        {
            distance = -1;
            NavigationNode startNode = null;

            // Prefers the agent's actual navigation node and falls back to the terrain node at the
            // owner's cell.
            if (_owner.HasModule<AgentModule>())
                startNode = _owner.GetModule<AgentModule>().ActualNavigationNode;

            if (startNode == null)
                startNode = _terrain.GetNavigationNode(_owner.Spatial.Cell, true);

            if (startNode == null || targetNode == null || targetNode.Blocked)
                return false;

            if (_pathFinder.Find(startNode, targetNode))
            {
                distance = _pathFinder.GetPath().Count();
            }


            return distance > 0;
        }

        private bool FindPath(Cell target, out int distance)
        {
            NavigationNode targetNode = _terrain.GetNavigationNode(target, true);
            return FindPath(targetNode, out distance);
        }

        /// <summary>
        /// Picks a random node within (int)_maxDistanceRadius cells of the leader (10 by default),
        /// then switches to the neighbour of that node with the shortest path from the owner. The
        /// first neighbour wins ties, and the random node itself is returned when no neighbour has
        /// a valid path. Returns null when the leader has no node or no cells are found.
        /// </summary>
        private NavigationNode GetRandomNodeInRadius()
        {
            bool validPath = false;
            int length = 0;
            int shortestPath = Int32.MaxValue;
            NavigationNode shortestPathNode = _leader.HasModule<AgentModule>() ? _leader.GetModule<AgentModule>().ActualNavigationNode : _terrain.GetNavigationNode(_leader.Spatial.Cell, true);

            if (shortestPathNode == null)
                return null;

            List<NavigationNode> nodes = new List<NavigationNode>();

            shortestPathNode.GetCellsAroundMe((int)_maxDistanceRadius, nodes, 0, true);
            if (nodes.Count == 0)
            {
                return null;
            }

            // Range with int arguments excludes the upper bound, so i always indexes into nodes.
            int i = UnityEngine.Random.Range(0, nodes.Count);
            NavigationNode targetNode = nodes.ElementAt(i);
            NavigationNode closestAvailableNode = targetNode;

            FindPath(closestAvailableNode, out length);

            foreach (NavigationNode node in targetNode.Neighbours)
            {

                validPath = FindPath(node, out length);

                if (validPath && length < shortestPath)
                {
                    shortestPath = length;
                    closestAvailableNode = node;
                }
            }
            return closestAvailableNode;
        }

        public void ResetTime()
        {
            
        }

        /// <summary>
        /// Releases all resource used by this <see cref="TreasureHuntBehaviour"/> object.
        /// </summary>
        public void Dispose()
        {
            // Ends the step counting that the constructor's subscription started.
            _bus.Unsubscribe(_stepSubscription);
        }
    }
}
