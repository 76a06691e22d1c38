/*
 * Keeps an owner running to a cell next to a leader whenever the leader changes cell, with idle
 * pauses in between. It acts only after Enable has been called and while not Selected; while
 * Selected, its timer is held at zero. The target cell is offset from the leader's cell using the
 * rounded forward vector of the leader's prefab instance.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agents.Behaviours
{
    public class FollowingBehaviour : IAgentBehaviour
    {
        public const int MIN_IDLE_DELAY = 10;

        public const int MAX_IDLE_DELAY = 20;


        public bool Selected;

        private float _passedTime = 0f;
        private float _nextIdle = 0f;

        private GameEntity _leader;
        private Cell _lastLeaderPosition;

        private readonly ITerrain _terrain;
        bool _enabled;

        public FollowingBehaviour(ITerrain terrain)
        {
            _terrain = terrain;
        }


        public void Enable()
        {
           _enabled = true;
        }

        public void Disable()
        {
            _enabled = false;
        }

        public GameEntity Leader
        {
            get
            {
                return _leader;
            }
            set
            {
                _leader = value;
            }
        }

        public void FillQueue(Queue<IBehaviourJob> AnimationJobs, GameEntity owner, float dtime, IAgentController ctrl)
        {
            if (!_enabled)
                return;

            _passedTime += dtime;

            if (!Selected)
            {
                // When the queue is empty and the idle time has passed, this call only picks the
                // next idle span, and following resumes on later calls. Because _nextIdle starts
                // at 0, the first call with an empty queue always takes this branch.
                if (AnimationJobs.Count == 0 && (_passedTime >= _nextIdle))
                {
                    _passedTime = 0f;
                    // This is the int overload of Random.Range, whose max is exclusive, so the
                    // span is a whole number from 10 to 19.
                    _nextIdle = UnityEngine.Random.Range(MIN_IDLE_DELAY, MAX_IDLE_DELAY);
                }
                else
                {

                    // Following starts only once the leader has a renderer with a spawned prefab
                    // instance.
                    if (Leader != null && Leader.Renderer != null && (Leader.Renderer as MeshRenderModule).PrefabInstance != null)
                    {
                        // A new target is chosen only when the leader's cell differs from the last
                        // cell recorded.
                        if (_lastLeaderPosition == null || _lastLeaderPosition != Leader.Spatial.Cell)
                        {
                            _lastLeaderPosition = Leader.Spatial.Cell;

                            Vector3 forward = (Leader.Renderer as MeshRenderModule).PrefabInstance.transform.forward;
                            // The doubling applies only in the Ceil branch: forward.x 0.7 gives 2,
                            // -0.7 gives -1, and 0 gives 0. So with forward (0.7, 0, -0.7), the
                            // target is 2 lower in X and level in Y.
                            float x = forward.x < 0 ? Mathf.Floor(forward.x) : Mathf.Ceil(forward.x) * 2;
                            float y = forward.y < 0 ? Mathf.Floor(forward.y) : Mathf.Ceil(forward.y) * 2;

                            Cell targetCell = Cell.GetCell(_lastLeaderPosition.X - (int)x, _lastLeaderPosition.Y + (int)y, _lastLeaderPosition.Z);

                            var navigationNode = _terrain.GetNavigationNode(targetCell);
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

        public void ResetTime()
        {
            _passedTime = 0f;
        }
    }
}
