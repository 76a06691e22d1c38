/*
 * Sends the owner entity to one navigation node. SetTarget asks the path finder for a path from
 * the owner's current cell and only stores the target if a non-empty path exists. Each later
 * FillQueue call enqueues a single running MoveToJob for that target, and the _onMyWay flag stops
 * it from being queued again. When the job finishes, its callback sets TargetReached and raises
 * TargetReachedEvent. A FindPath check uses _owner, which comes from the constructor or from the
 * last FillQueue call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Core.Utils;

namespace GalsaNia.Quatatia.Modules.Agents.Behaviours
{
    /// <summary>
    /// moves the owner to a set target node
    /// </summary>
    public class SimpleGotoBehaviour : IAgentBehaviour
    {
        public const int MIN_IDLE_DELAY = 3;
        public const int MAX_IDLE_DELAY = 5;
        public const float MAX_DISTANCE_RADIUS = 3f;
        public bool Selected = false;

        private float _nextIdle = MAX_IDLE_DELAY;
        private float _passedTime = 0;
        private PathFinder _pathFinder = new PathFinder ();
        //Gets the region on which to act upon
        private Cell _center;
        private GameEntity _owner;
        //terrain to access navigation nodes
        private ITerrain _terrain;
        //wether the entity is moving towards interaction
        private bool _onMyWay = false;
        //the node to go to
        private NavigationNode _target;
        //event when target was reached
        public Action TargetReachedEvent;

        private Dictionary<MovementLockType, bool> _movementLocks = new Dictionary<MovementLockType, bool>();
        private bool _isMovementEnabled { 
            get {
                // Movement is enabled when there are no locks or when no lock holds false. For
                // example, {A:true} is enabled, while {A:true, B:false} is disabled.
                return _movementLocks.Count <= 0 || (_movementLocks.Count > 0 && (_movementLocks.Any (each => each.Value == false)) == false); 
            }
        }

        public SimpleGotoBehaviour (ITerrain terrain,Cell center, GameEntity owner)
        {
            _terrain = terrain;
            _center = center;
            _owner = owner;
        }

        public bool TargetReached{ get; private set;}

        public void ChangeCenter(Cell newCenter)
        {
            _center = newCenter;
        }

        /// <summary>
        /// Returns the straight-line distance between the node coordinates, or 0 when either node
        /// is null. For example, (0,0,0) to (3,4,0) gives 5.
        /// </summary>
        private float GetDistanceToNode (NavigationNode v1, NavigationNode v2)
        {
            if (v1 == null || v2 == null) {
                return 0;
            }

            Vector3 v = new Vector3 (v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
            return (float)Math.Sqrt (v.x * v.x + v.y * v.y + v.z * v.z);
        }

        public void SetTarget (NavigationNode target)
        {   
            int dist;

            // A target without a usable path is ignored: the previous target, its flags and any
            // queued job stay as they were.
            if(FindPath (target, out dist))
            {
                TargetReached = false;
                _target = target;
                // Clearing this lets the next FillQueue enqueue a move job for the new target.
                _onMyWay = false;
            }
        }

        public void FillQueue (Queue<IBehaviourJob> AnimationJobs, GameEntity owner, float dtime,IAgentController ctrl)
        {
            // The owner given here replaces the constructor's owner, so later FindPath calls start
            // from this entity's cell.
            _owner = owner;
            _passedTime += dtime;

            _passedTime = 0;

            NavigationNode target = _target;

            // Only one job is queued per target. Further calls do nothing until SetTarget resets
            // _onMyWay.
            if (target != null && _onMyWay == false) {
                MoveToJob job = new MoveToJob(target, MoveSpeed.Run);
                // The job's finish callback is what sets TargetReached and raises the event.
                job.OnFinished =OnTargetReached;

                AnimationJobs.Enqueue (job);
                _onMyWay = true;
            }
        }

        void OnTargetReached()
        {
            TargetReached = true;
            if (TargetReachedEvent != null){
                TargetReachedEvent.Invoke ();
            }
        }

        bool FindPath (NavigationNode target, out int distance)
        {
            distance = -1;
            NavigationNode targetNode = target;
            // Resolves the node under the owner's current cell.
            NavigationNode startNode = _terrain.GetNavigationNode (_owner.Spatial.Cell, true);


            // A missing start node, a missing target or a blocked target fails before any search,
            // leaving distance at -1.
            if(startNode == null || targetNode == null || targetNode.Blocked)
            {
                return false;
            }

            if (_pathFinder.Find (startNode, targetNode)) {
                var path =_pathFinder.GetPath ();
                // Distance is the number of nodes in the found path, not a world-space length.
                distance  = path.Count();
            }

            // Fails both when no path is found (-1) and when an empty path comes back (0).
            return distance>0;
        }

        public void ResetTime()
        {
            _passedTime = 0f;
        }
    }
}
