/*
 * Keeps an owner loosely near a leader. On an idle timer it either plays an idle animation or
 * walks to a node picked near the leader, and between idles it runs straight to the leader's node
 * when the two are more than a radius apart. It acts only while enabled with a leader and not
 * Selected; while Selected, the timer is held at zero. Random targets come from the cells around
 * the leader's node and are refined to the neighbour with the shortest path from the owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agents.Behaviours
{
    public class KeepInProximityBehaviour : IAgentBehaviour
    {
        #region Private members
        public const int MIN_IDLE_DELAY = 3;

        public const int MAX_IDLE_DELAY = 5;

        public bool Selected;

        private float _passedTime = 0f;
        private float _nextIdle = 0f;

        private GameEntity _leader;
        /// <summary>
        /// Set at the start of each FillQueue call and read by FindPath, so the path helpers work
        /// only after FillQueue has run.
        /// </summary>
        private GameEntity _owner;
        /// <summary>
        /// Updated only when a run to the leader is queued, so the distance check repeats on later
        /// ticks while the leader stays within the radius.
        /// </summary>
        private NavigationNode _lastLeaderNode;

        private readonly ITerrain _terrain;

        private readonly PathFinder _pathFinder = new PathFinder(22, 24);

        private float _maxDistanceRadius;

        private System.Random _rand;

        private bool _enabled;
        #endregion


        #region Setter/Getter
        /// <summary>
        /// The radius defaults to 3. It is used both for the follow check and, truncated to int,
        /// for the cells searched around the leader.
        /// </summary>
        public KeepInProximityBehaviour(ITerrain terrain, GameEntity leader, bool enabled = true, float maxDistanceRadius = 3)
        {
            _terrain = terrain;
            _leader = leader;
            _maxDistanceRadius = maxDistanceRadius;
            _rand = new System.Random();

            if (enabled)
                Enable();
            else
                Disable();
        }


        // Can a new leader right away
        public void Enable(GameEntity newLeader = null)
        {
            _enabled = true;

            if (newLeader != null)
                _leader = newLeader;
        }

        public void Disable()
        {
            _enabled = false;
        }
        #endregion


        #region Public Methods
        private float GetDistanceToNode(NavigationNode v1, NavigationNode v2)
        {
            // A missing node yields 0, which never exceeds the radius, so no run to the leader is
            // queued while either node is unknown.
            if (v1 == null || v2 == null)
                return 0;

            Vector3 vector = new Vector3(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
            return Mathf.Sqrt(vector.x * vector.x + vector.y * vector.y + vector.z * vector.z);
        }

        public void FillQueue(Queue<IBehaviourJob> AnimationJobs, GameEntity owner, float dtime, IAgentController ctrl)
        {
            if (!_enabled || _leader == null)
                return;

            _owner = owner;
            _passedTime += dtime;

            if (!Selected)
            {
                if (AnimationJobs.Count == 0 && (_passedTime >= _nextIdle))
                {
                    _passedTime = 0f;
                    // This is the int overload of Random.Range, whose max is exclusive, so the
                    // next idle span is 3 or 4 units of dtime.
                    _nextIdle = UnityEngine.Random.Range(MIN_IDLE_DELAY, MAX_IDLE_DELAY);

                    NavigationNode navigationNode = GetRandomNodeInRadius();

                    if (navigationNode != null)
                    {
                        // An even split: if NextDouble is at or below 0.5 the owner plays the idle
                        // animation in place, otherwise it walks to the picked node. Nothing is
                        // queued at all when no node was found.
                        double rand = _rand.NextDouble();

                        if (rand <= 0.5)
                        {
                            AnimationJobs.Enqueue(new SpecialAnimationJob("idle", true, false));
                        }                        
                        else
                        {
                            AnimationJobs.Enqueue(new MoveToJob(navigationNode, MoveSpeed.Walk));
                        }
                    }      
                }
                else if (_leader != null)
                {
                    // Only checked on ticks when no idle is due. A leader whose node is unchanged
                    // since the last queued run is ignored.
                    if (_lastLeaderNode == null || _lastLeaderNode != _leader.GetModule<AgentModule>().ActualNavigationNode)
                    {
                        float distance = GetDistanceToNode(_leader.GetModule<AgentModule>().ActualNavigationNode, _owner.GetModule<AgentModule>().ActualNavigationNode);

                        // Example: an owner at (0,0,0) and a leader at (2,2,1) are sqrt(9) = 3
                        // apart, which does not exceed the default radius of 3, so nothing is
                        // queued.
                        if (distance > _maxDistanceRadius )
                        {
                            _lastLeaderNode = _leader.GetModule<AgentModule>().ActualNavigationNode;

                            NavigationNode navigationNode = _lastLeaderNode;
                            if (navigationNode != null)
                                AnimationJobs.Enqueue(new MoveToJob(navigationNode, MoveSpeed.Run));
                        }
                    }
                }
            }
            else if (Selected)
            {
                _passedTime = 0f;
            }
        }
        #endregion


        #region Private Methods
        /// <summary>
        /// Prefers the owner's AgentModule node and falls back to the terrain node of its cell; a
        /// missing or blocked target fails at once. The distance is the number of nodes in the
        /// found path, and success requires at least one node.
        /// </summary>
        private bool FindPath(NavigationNode targetNode, out int distance)
        {
            NavigationNode ownerNode = null;

            distance = -1;

            if (_owner.HasModule<AgentModule>())
                ownerNode = _owner.GetModule<AgentModule>().ActualNavigationNode;

            if (ownerNode == null)
                ownerNode = _terrain.GetNavigationNode(_owner.Spatial.Cell);

            if (ownerNode == null || targetNode == null || targetNode.Blocked)
                return false;

            if (_pathFinder.Find(ownerNode, targetNode))
                distance = _pathFinder.GetPath().Count();
             
            return distance > 0;
        }

        private bool FindPath(Cell target, out int distance)
        {
            NavigationNode targetNode = _terrain.GetNavigationNode(target);
            return FindPath(targetNode, out distance);
        }

        private NavigationNode GetRandomNodeInRadius()
        {
            bool found = false;
            int distance;
            int minDistance = Int32.MaxValue;
            // Uses the leader's AgentModule node when the leader has that module, otherwise the
            // terrain node under its cell.
            NavigationNode baseNode = _leader.HasModule<AgentModule>() ? _leader.GetModule<AgentModule>().ActualNavigationNode : _terrain.GetNavigationNode(_leader.Spatial.Cell);
            
            if (baseNode == null)
                return null;
                
            List<NavigationNode> cellsAround = new List<NavigationNode>();
            baseNode.GetCellsAroundMe((int)_maxDistanceRadius, cellsAround, 0);

            if (cellsAround.Count == 0)
                return null;

            // This is the int overload of Random.Range, so the index ranges from 0 to Count - 1.
            int rndPos = UnityEngine.Random.Range(0, cellsAround.Count);
            NavigationNode result = cellsAround.ElementAt(rndPos);
            NavigationNode navigationNode = result;

            FindPath(navigationNode, out distance);
                
            // The neighbour of the picked node with the shortest path from the owner replaces it,
            // and on a tie the first such neighbour stays. If no neighbour is reachable, the
            // randomly picked node itself is returned.
            foreach (var item in result.Neighbours)
            {
                found = FindPath(item, out distance);

                if (found && distance < minDistance)
                {
                    minDistance = distance;
                    navigationNode = item;
                }
            }

            return navigationNode;
        }

        public void ResetTime()
        {
            _passedTime = 0f;
        }
        #endregion
    }
}
