/*
 * Walks an agent aimlessly, one neighbouring navigation node at a time, with a bias toward the way
 * it is facing. Each frame FillQueue advances a timer. While the job queue is empty and the agent
 * is not selected, it asks GetNextNode for a neighbour, reserves that node through
 * NavigationReservations when the owner has a reserver module, and enqueues a walking MoveToJob.
 * When the timer reaches a random threshold, that frame only resets the timer. SetForbiddenNodes
 * chooses which node flags are avoided.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;

namespace GalsaNia.Quatatia.Modules.Agents.Behaviours
{
    public class StrollBehaviour : INavNodeBehaviour, IAgentBehaviour
    {
        /// <summary>
        /// Bounds for Unity's integer Random.Range, whose upper bound is exclusive, so each delay
        /// is a whole number from 10 to 19. MIN_IDLE_DELAY is also passed as the third argument of
        /// Reserve.
        /// </summary>
        public const int MIN_IDLE_DELAY = 10;
        public const int MAX_IDLE_DELAY = 20;

        /// <summary>
        /// While true, nothing is queued and the timer is held at zero.
        /// </summary>
        public bool Selected;

        private float _passedTime;
        private float _nextIdle;

        /// <summary>
        /// Reused on every GetNextNode call and cleared first, so it holds only the current node's
        /// candidates.
        /// </summary>
        private List<NavigationNode> _validNeighbours;
        private ITerrain _terrain;
        /// <summary>
        /// Flag mask passed to IsRepelling; neighbours that repel any of these flags are skipped.
        /// It is zero by default.
        /// </summary>
        private short _forbiddenNavNodesFlags;

        public StrollBehaviour(ITerrain terrain, short avoidTheseNodes = 0)
        {
            _nextIdle = UnityEngine.Random.Range(MIN_IDLE_DELAY, MAX_IDLE_DELAY);

            _terrain = terrain;
            _validNeighbours = new List<NavigationNode>();
            SetForbiddenNodes(avoidTheseNodes);
        }

        public void FillQueue(Queue<IBehaviourJob> AnimationJobs, GameEntity Owner, float dtime, IAgentController ctrl)
        {
            _passedTime += dtime;

            // A step is planned only when the queue is empty, so this method only ever adds a job
            // to an empty queue.
            if (AnimationJobs.Count == 0 && !Selected)
            {
                // Reaching the threshold costs one frame with no move: the timer restarts and a
                // new threshold from 10 to 19 is drawn. Otherwise a step is planned.
                if (_passedTime >= _nextIdle)
                {
                    _passedTime = 0;
                    _nextIdle = UnityEngine.Random.Range(MIN_IDLE_DELAY, MAX_IDLE_DELAY);
                }
                else
                {
                    // The facing is read from the AAC transform and biases the choice toward nodes
                    // ahead of the agent.
                    var forward = ctrl.AAC.gameObject.transform.forward;
                    var futureNode = GetNextNode(Owner, forward);

                    if (futureNode != null)
                    {
                        // A reserving agent first drops its earlier reservations, passing its
                        // current node in the list argument, then claims the target node before
                        // the walk is queued.
                        if (Owner.HasModule<NavigationReserverModule>())
                        {
                            NavigationNode currentNavigationNode = Owner.HasModule<AgentModule>() ? Owner.GetModule<AgentModule>().ActualNavigationNode : _terrain.GetNavigationNode(Owner.Spatial.Cell);

                            NavigationReservations.Instance.ReleasePreviousReservations(Owner.GetModule<NavigationReserverModule>(), new List<NavigationNode>() { currentNavigationNode });
                            NavigationReservations.Instance.Reserve(futureNode, Owner.GetModule<NavigationReserverModule>(), MIN_IDLE_DELAY);
                        }
                        AnimationJobs.Enqueue(new MoveToJob(futureNode, MoveSpeed.Walk));
                    }
                }
            }
            else
            {
                // Holding the timer at zero while selected makes the countdown start fresh once
                // the agent is deselected.
                if (Selected)
                    _passedTime = 0;
            }
        }

        /// <summary>
        /// Returns null when the owner has no navigation node or when no neighbour passes the
        /// filters.
        /// </summary>
        private NavigationNode GetNextNode(GameEntity owner, Vector3 forward)
        {
            NavigationNode currentNavigationNode = owner.HasModule<AgentModule>() ? owner.GetModule<AgentModule>().ActualNavigationNode : _terrain.GetNavigationNode(owner.Spatial.Cell);
            if (currentNavigationNode == null)
            {                
                return null;
            }
            Vector3 dir = Vector3.zero;

            _validNeighbours.Clear();

            // A neighbour qualifies when it is not blocked and does not repel the forbidden flags.
            // For agents with a reserver module, MayReserve must also allow it.
            foreach (NavigationNode eachNode in currentNavigationNode.Neighbours)
            {
                if (!eachNode.Blocked && !eachNode.IsRepelling((int)_forbiddenNavNodesFlags))
                {
                    if (!owner.HasModule<NavigationReserverModule>() || NavigationReservations.Instance.MayReserve(eachNode, owner.GetModule<NavigationReserverModule>()))
                    {
                        _validNeighbours.Add(eachNode);
                    }
                }
            }

            NavigationNode bestValidNode = null;
            NavigationNode node;
            int count = _validNeighbours.Count;
            // The search starts at a random index and wraps with the modulo. With 4 candidates and
            // an offset of 2, the visiting order is 2, 3, 0, 1.
            int randomOffset = UnityEngine.Random.Range(0, count - 1);
            for (int i = 0; i < count; i++)
            {

                node = _validNeighbours[(i + randomOffset) % count];

                dir = (node.Center - currentNavigationNode.Center);

                // The first candidate that needs no turn of more than 90 degrees wins at once. If
                // no candidate qualifies, the first one visited is returned even though it lies
                // behind the agent.
                if (Vector3.Dot(dir, forward) >= 0)// Si el angulo entre ambos vectores es menor o igual a 90 grados.
                {
                    bestValidNode = node;
                    break;
                }
                else
                {
                    if (bestValidNode == null)
                    {
                        bestValidNode = node;
                    }
                }
            }

            return bestValidNode;
        }

        public void ResetTime()
        {
            _passedTime = 0;
        }


        public void SetForbiddenNodes(short flags)
        {
            _forbiddenNavNodesFlags = flags;
        }
    }
}
