/*
 * Chooses the next idle action of a villager agent. FillQueue does nothing while jobs are still
 * queued or the dialogue context menu is open. Otherwise it asks GetNextNode for a nearby free,
 * unlocked navigation node and enqueues either an idle animation, with about a ten percent chance,
 * or a walk to that node. GetNextNode prefers the node with the lowest weight and raises the
 * weight of the one it picks, so repeated picks spread the villager over its surroundings.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.EntityModules;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;
using Random = UnityEngine.Random;

#endregion

namespace GalsaNia.Quatatia.Modules.Villagers.Behaviours
{
    public class InhabitantBehaviour : IAgentBehaviour
    {
        public const int MIN_IDLE_DELAY = 3;
        public const int MAX_IDLE_DELAY = 5;

        /// <summary>
        /// Radius handed to GetCellsAroundMe, truncated to the integer 3.
        /// </summary>
        public const float MAX_DISTANCE_RADIUS = 3f;

        private readonly IExtensionManager _extensionManager;
        /// <summary>
        ///   Data
        /// </summary>
        private float _dtime;
        private readonly DialogueModule _dialogueModule;
        private readonly System.Random _rand;
        private readonly ITerrain _terrain;

        private readonly IDialogueManager _dialogueManager;
        private readonly VillagerDataProvider _villager;
        private float _nextIdle = MAX_IDLE_DELAY;
        private Vector2 _lastDirection = Vector2.zero;

        public InhabitantBehaviour(VillagerDataProvider villager, ITerrain terrain, IExtensionManager extensionManager)
        {
            _villager = villager;
            _terrain = terrain;
            _dialogueModule = villager.Owner.GetModule<DialogueModule>();
            _dialogueManager = ServiceLocator.Instance.GetService<IDialogueManager>();
            _rand = new System.Random();
            _extensionManager = extensionManager;
        }

        public void FillQueue(Queue<IBehaviourJob> AnimationJobs, GameEntity Owner, float dtime, IAgentController ctrl)
        {
            _dtime += dtime;
            if (AnimationJobs.Count <= 0 && !_dialogueModule.ContextMenuOpen)
            {
                _nextIdle = UnityEngine.Random.Range(MIN_IDLE_DELAY, MAX_IDLE_DELAY);
                NavigationNode targetNode = GetNextNode();
                // No suitable node means nothing is enqueued, the idle animation included; the
                // next call tries again.
                if (targetNode != null)
                {
                    double rand = _rand.NextDouble();
                    // NextDouble lies in [0, 1), so values up to 0.10 choose the idle animation,
                    // which also clears the last direction.
                    if (rand <= 0.10f)
                    {
                        AnimationJobs.Enqueue(new SpecialAnimationJob("idle", true, false));
                        _lastDirection = Vector2.zero;
                    }
                    else
                    {
                        AnimationJobs.Enqueue(new MoveToJob(targetNode, MoveSpeed.Walk));
                    }
                }
            }
        }

        private NavigationNode GetNextNode()
        {
            NavigationNode currentNode = _villager.Owner.GetModule<AgentModule>().ActualNavigationNode;
            if (currentNode == null)
            {
                return null;
            }
            // nimm die Umgebung
            List<NavigationNode> nodes = new List<NavigationNode>();
            currentNode.GetCellsAroundMe((int)MAX_DISTANCE_RADIUS, nodes, 0, true);
            // filtere nodes die nicht frei sind
            nodes = nodes.Where(each => (each.Type == NavigationNodeType.Stone || each.Type == NavigationNodeType.Default) && _extensionManager.IsPositionUnlocked(each.FromNavigationNode().X, each.FromNavigationNode().Y)).ToList();
            NavigationNode nextNode = null;
            if (nodes.Count == 0)
            {
                return null;
            }
            // OrderBy is stable, so among equal weights the node that GetCellsAroundMe added first
            // wins.
            nextNode = nodes.OrderBy(p => p.weight).First();
            if (nextNode != null)
            {
                // The weight is stored on the node object, so every caller holding that node sees
                // the change. Weights up to 64 grow by one per pick, and a node at 65 drops back
                // to 0; for example, 64 becomes 65, and the next pick of that node resets it to 0.
                if (nextNode.weight <= 64)
                {
                    nextNode.weight += 1;
                }
                else
                {
                    nextNode.weight = 0;
                }
            }
            return nextNode;
        }

        public void ResetTime()
        {
            _dtime = 0;
        }
    }
}
