/*
 * Agent behaviour that works only while the advisor is locked. It looks up the material supplier
 * entity whose template id is "advisor_pot" and queues an AdvisorLockedJob for it. Once the
 * advisor is unlocked, or when no such entity exists, it queues nothing, and AgentModule then asks
 * the next behaviour.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain.Navigation;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Advisor
{
    public class AdvisorLockedBehaviour : IAgentBehaviour
    {
        private IInstanceManager _instanceManager;
        private GameEntity _potEntity;
        private IAdvisor _advisor;

        public AdvisorLockedBehaviour(IAdvisor advisor)
        {
            _advisor = advisor;
            _instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
        }

        public void FillQueue(Queue<IBehaviourJob> AnimationJobs, GameEntity Owner, float dtime, IAgentController ctrl)
        {
            if (!_advisor.Unlocked)
            {
                // The search runs again on every call while the advisor is locked, so a pot placed
                // later is found. FirstOrDefault gives null when nothing matches.
                _potEntity = _instanceManager.Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.MATERIAL_SUPPLIER).FirstOrDefault(each => each.GetModule<Park.MaterialSupplier.MaterialSupplierDataProvider>().Template.Id == "advisor_pot");
                if (_potEntity != null)
                {
                    AnimationJobs.Enqueue(new AdvisorLockedJob(_potEntity, _advisor));
                }
            }
        }

        /// <summary>
        /// Keeps no timing state, so there is nothing to reset.
        /// </summary>
        public void ResetTime()
        {
        }
    }
}
