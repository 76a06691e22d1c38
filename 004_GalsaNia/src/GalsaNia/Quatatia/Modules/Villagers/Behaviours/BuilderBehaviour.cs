/*
 * Drives a villager builder toward the building it is upgrading. FillQueue runs each tick and
 * accumulates time. While the builder has an assigned upgrade, it picks the first interaction
 * point of the building whose current upgrades include that id. It then applies a Building
 * movement lock on the owner's VillagerBehaviour and queues a walk to that point, ending in the
 * point's animation state. The pick is refreshed when no point is held or every five seconds, and
 * never while the dialogue context menu is open.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Modules.Dialogues.EntityModules;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Upgrades;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Villagers.Behaviours
{
    public class BuilderBehaviour : IAgentBehaviour
    {
        VillagerBuilderModule _builder;
        /// <summary>
        /// The last chosen point, kept between calls. While it is null every eligible tick retries;
        /// once a point is found, only the five-second timer triggers a new pick.
        /// </summary>
        InteractionPoint _currentInteractionPoint = null;
        float _dtime = 0;
        DialogueModule _dialogueModule;
        ITerrain _terrain;

        /// <summary>
        /// Scans all building entities on each access for the first one whose UpgradeModule lists
        /// the assigned upgrade id. Returns null when no upgrade is assigned or no building
        /// matches.
        /// </summary>
        private EntityInteractionModule CurrentInteractionModule
        {
            get
            {
                if (!string.IsNullOrEmpty(_builder.AssignedUpgrade))
                {
                    GameEntity entity =
                        ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.GetEntitiesOfType(
                            GameEntityTypeStone.BUILDINGS)
                            .Where(
                                (e) =>
                                    e.HasModule<UpgradeModule>() &&
                                    e.GetModule<UpgradeModule>().CurrentUpgrades.Any(u => u.UpgradeId == _builder.AssignedUpgrade))
                            .FirstOrDefault();
                    if (entity != null)
                        return entity.GetModule<EntityInteractionModule>();
                }
                return null;
            }
        }

        public BuilderBehaviour(VillagerBuilderModule builder, ITerrain terrain)
        {
            _builder = builder;
            _terrain = terrain;
            _dialogueModule = builder.Owner.GetModule<DialogueModule>();
        }

        public void FillQueue(Queue<IBehaviourJob> AnimationJobs, GameEntity Owner, float dtime, IAgentController ctrl)
        {
            _dtime += dtime;
            if (!string.IsNullOrEmpty(_builder.AssignedUpgrade))
            {
                // For example, at 60 frames per second with dtime about 0.0167, a new pick happens
                // roughly every 300 frames. The timer resets after a pick even if no node was
                // found.
                if (_currentInteractionPoint == null || (_dtime > 5f))// OR Timer
                {
                    // With the menu open the timer keeps growing, so the pick happens on the first
                    // tick after the menu closes.
                    if (!_dialogueModule.ContextMenuOpen)
                    {
                        NavigationNode node =  MoveToNextSpot(ctrl);
                        if (node != null)
                        {
                            Owner.GetModule<AgentModule>().GetBehaviour<VillagerBehaviour>().Lock(MovementLockType.Building);
                            AnimationJobs.Enqueue(new MoveToAndSetStateJob(_currentInteractionPoint.AnimationState, node, _currentInteractionPoint.Rotation, MoveSpeed.Walk));
                        }
                        _dtime = 0.0f;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the property twice, so the building search runs twice per call. A found point is
        /// mapped to its cell's navigation node; otherwise the method returns null and FillQueue
        /// queues no job.
        /// </summary>
        private NavigationNode MoveToNextSpot(IAgentController ctrl)
        {
            if (CurrentInteractionModule  != null && CurrentInteractionModule.InteractionPoints != null)
                _currentInteractionPoint = CurrentInteractionModule.InteractionPoints.FirstOrDefault();
            else
                _currentInteractionPoint = null;

            if(_currentInteractionPoint!=null)
                return _terrain.GetNavigationNode(_currentInteractionPoint.Cell, true);
            return null;
                    
        }

        public void ResetTime()
        {
            _dtime = 0;
        }
    }
}
