/*
 * Keeps a villager milling around a centre cell. At short random intervals it either plays a work
 * or idle animation in place or walks to a random nearby node. FillQueue runs the timer and makes
 * the choice. GetRandomNodeInRadius picks the destination, using FindPath to check that a node can
 * be reached from the owner and lies within MAX_DISTANCE_RADIUS of the centre. Lock and Unlock
 * keep a per-type map that can suspend all of this, and ChangeCenter moves the area being
 * wandered. FillQueue stores the owner that the path helpers read, so it must run before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Core.Game;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;

namespace GalsaNia.Quatatia.Modules.Agents.Behaviours
{
    public class VillagerBehaviour : IAgentBehaviour
    {
        /// <summary>
        /// Unity's integer Random.Range excludes the upper bound, so every later delay is 3 or 4
        /// seconds. The first delay is MAX_IDLE_DELAY, which is 5.
        /// </summary>
        public const int MIN_IDLE_DELAY = 3;
        public const int MAX_IDLE_DELAY = 5;
        /// <summary>
        /// Cast to int for the path finder's limit and for GetCellsAroundMe, so it acts as 3.
        /// </summary>
        public const float MAX_DISTANCE_RADIUS = 3f;

        private float _nextIdle = MAX_IDLE_DELAY;

        public bool Selected;

        private float _passedTime;
        private Cell _center;
        private GameEntity _owner;
        private ITerrain _terrain;
        private PathFinder _pathFinder = new PathFinder();
        /// <summary>
        /// Used only for the animation-or-walk coin toss; the delays and the cell pick use
        /// UnityEngine.Random.
        /// </summary>
        private System.Random _rand;
        /// <summary>
        /// A false entry is an active lock. Unlock stores true rather than removing the key.
        /// </summary>
        private Dictionary<MovementLockType, bool> _movementLocks = new Dictionary<MovementLockType, bool>();
        private bool _moveAround;

        public VillagerBehaviour(ITerrain terrain, Cell center, bool moveAround = true)
        {
            _terrain = terrain;
            _center = center;
            _rand = new System.Random();
            _moveAround = moveAround;
        }

        private bool _isMovementEnabled
        {
            get
            {
                // Movement is enabled when no stored entry is false, so an empty map, or one
                // holding only unlocked entries, allows it.
                return _movementLocks.Count <= 0 || (_movementLocks.Count > 0 && !_movementLocks.Any((each) => { return each.Value == false; }));
            }
        }

        public void ChangeCenter(Cell newCenter)
        {
            _center = newCenter;
        }

        public void Unlock(MovementLockType lockType)
        {
            _movementLocks[lockType] = true;
        }

        public void Lock(MovementLockType lockType)
        {
            _movementLocks[lockType] = false;
        }

        private float GetDistanceToNode(NavigationNode v1, NavigationNode v2)
        {
            if (v1 == null || v2 == null)
            {
                return 0;
            }
            Vector3 vDistance = new Vector3(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
            return Mathf.Sqrt(vDistance.x * vDistance.x + vDistance.y * vDistance.y + vDistance.z * vDistance.z);
        }

        public void FillQueue(Queue<IBehaviourJob> AnimationJobs, GameEntity owner, float dtime, IAgentController ctrl)
        {
            // Stored so that GetRandomNodeInRadius and FindPath can read it.
            _owner = owner;
            _passedTime += dtime;

            if (!Selected)
            {
                // A decision is made only when movement is unlocked, the queue is empty and the
                // delay has run out. The timer restarts even when no node is found.
                if (_isMovementEnabled && AnimationJobs.Count == 0 && _passedTime >= _nextIdle)
                {
                    _passedTime = 0;
                    _nextIdle = UnityEngine.Random.Range(MIN_IDLE_DELAY, MAX_IDLE_DELAY);

                    var randomNode = GetRandomNodeInRadius();
                    if (randomNode != null)
                    {
                        // At or below 0.5 an animation plays in place: work if the building module
                        // is producing, idle otherwise. Above 0.5 the villager walks, unless
                        // moveAround is false, in which case nothing is queued this round. Both
                        // choices need a non-null random node.
                        double rndRes = _rand.NextDouble();

                        if (rndRes <= 0.5)
                        {
                            if (owner.HasModule<VillagerBuildingModule>() && owner.GetModule<VillagerBuildingModule>().IsProducing)
                            {
                                AnimationJobs.Enqueue(new SpecialAnimationJob("work"));
                            }
                            else
                            {
                                AnimationJobs.Enqueue(new SpecialAnimationJob("idle"));
                            }
                        }else if (_moveAround)
                        {
                            AnimationJobs.Enqueue(new MoveToJob(randomNode, MoveSpeed.Walk));
                        }
                    }
                }
            }
            else
            {
                // Holding the timer at zero while selected delays the next decision by a full
                // interval after deselection.
                if (Selected)
                    _passedTime = 0;
            }
        }


        /// <summary>
        /// Returns true only when the target has a path of at least one step from the owner and is
        /// also reachable from the centre within MAX_DISTANCE_RADIUS. distance is the length of the
        /// owner's path, or -1 when no such path was found.
        /// </summary>
        private bool FindPath(NavigationNode targetNode, out int distance)
        {
            distance = -1;

            // Prefers the agent module's node, and falls back to the terrain node under the
            // owner's cell when that node is missing or null.
            NavigationNode ownerNode = null;
            if (_owner.HasModule<AgentModule>())
            {
                ownerNode = _owner.GetModule<AgentModule>().ActualNavigationNode;
            }
            
            if (ownerNode == null)
            {
                ownerNode = _terrain.GetNavigationNode(_owner.Spatial.Cell);
            }

            if (ownerNode == null || targetNode == null || targetNode.Blocked)
            {
                return false;
            }

            
            if (_pathFinder.Find(ownerNode, targetNode))
            {
                distance = _pathFinder.GetPath().Count();
            }   
            // This second search starts at the centre and uses the radius limit, which keeps
            // destinations inside the wander area.
            if (_pathFinder.Find(_terrain.GetNavigationNode(_center), targetNode, null, (int)MAX_DISTANCE_RADIUS))
            {
                return distance > 0;
            }
            
            return false;
        }

        private bool FindPath(Cell target, out int distance)
        {
            NavigationNode target2 = _terrain.GetNavigationNode(target);
            return FindPath(target2, out distance);
        }

        /// <summary>
        /// Returns the centre node when the owner has strayed outside the radius, and null when the
        /// owner has no node or no nearby cells are found. Otherwise it returns a random nearby
        /// node or that node's closest accepted neighbour.
        /// </summary>
        private NavigationNode GetRandomNodeInRadius()
        {
            NavigationNode ownerNode = _terrain.GetNavigationNode(_owner.Spatial.Cell);

            if (ownerNode == null)
            {
                return null;
            }

            // If the centre cannot reach the owner within the radius, the villager is sent
            // straight back to the centre.
            if (!_pathFinder.Find(_terrain.GetNavigationNode(_center), ownerNode, null, (int)MAX_DISTANCE_RADIUS))
            {
                return _terrain.GetNavigationNode(_center);
            }

            var bestFound = false;
            int distance;
            int bestDist = Int32.MaxValue;
            NavigationNode ownerActualNode = _owner.HasModule<AgentModule>() ? _owner.GetModule<AgentModule>().ActualNavigationNode : _terrain.GetNavigationNode(_owner.Spatial.Cell);
            if (ownerActualNode == null)
            {
                return null;
            }

            List<NavigationNode> cells = new List<NavigationNode>();
            // Collects into cells the nodes within the radius of the owner's actual node.
            ownerActualNode.GetCellsAroundMe((int)MAX_DISTANCE_RADIUS, cells, 0);

            if (cells.Count == 0)
            {
                return null;
            }
            
            // One random candidate is tried first and is returned if FindPath accepts it.
            var rndId = UnityEngine.Random.Range(0, cells.Count);
            NavigationNode initialNode = cells.ElementAt(rndId);
            NavigationNode bestCell = initialNode;

            if (FindPath(bestCell,out distance))
            {
                return bestCell;
            }

            // Otherwise the candidate's neighbours are scored by the length of the owner's path,
            // keeping the shortest accepted one. For example, accepted lengths of 6 and 4 return
            // the neighbour with 4. If no neighbour is accepted, the unchecked random node is
            // still returned.
            foreach (var eachNeighbour in initialNode.Neighbours)
            {           
                bestFound = FindPath(eachNeighbour, out distance);
                if (bestFound && distance<bestDist)
                {                                                            
                    bestDist = distance;
                    bestCell = eachNeighbour;
                }
            }                   
            return bestCell;

        }

        public void ResetTime()
        {
            _passedTime = 0;
        }
    }
    
}
