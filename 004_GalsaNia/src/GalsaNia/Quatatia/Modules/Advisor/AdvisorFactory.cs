/*
 * Builds the advisor character entity. On top of the base character modules, it adds an animation
 * module, an AdvisorModule that shares that animation module and the dialogue manager, and a
 * dialogue speaker tagged "advisor", and then makes the entity active. Its agent module has two
 * behaviours in order: the locked behaviour, which queues a job at the advisor's pot while the
 * advisor is locked, and a KeepInProximityBehaviour. That second behaviour is tied to the player
 * entity and receives the unlocked flag and a value of 3.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.EntityModules;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.MaterialSupplier;
using GalsaNia.Quatatia.Terrain;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Advisor
{
    public class AdvisorFactory : CharacterFactory<IAdvisor>
    {
        private IDialogueManager _dialogueManager;

        public AdvisorFactory(IInstanceManager instanceManager, IMessageBus messageBus, IDialogueManager dialogues) : base(instanceManager, messageBus)
        {
            _dialogueManager = dialogues;
        }

        /// <summary>
        /// Resolved from PlayerModule.Instance on every access, so the player module must exist
        /// before the factory builds an advisor.
        /// </summary>
        private GameEntity _PlayerEntity { get { return PlayerModule.Instance.Owner; } }

        protected override void AddModules(GameEntity entity, IAdvisor data)
        {
            base.AddModules(entity, data);

            AnimationModule animationModule = new AnimationModule();
            entity.AddModule(animationModule);

            entity.AddModule(new AdvisorModule(animationModule, data, _dialogueManager));

            entity.CurrentState = GameEntityState.Active;

            entity.AddModule(new DialogueSpeakerModule(Color.white, "advisor", _dialogueManager));

            // An advisor that is already unlocked is placed on the player's cell; a locked one is
            // not moved here.
            if (data.Unlocked)
            {
                entity.Spatial.MoveTo(_PlayerEntity.Spatial.Cell);
            }
        }

        protected override AgentModule CreateAgentModule(string id, IAdvisor data)
        {
            // AgentModule asks its behaviours in list order and stops at the first one that queues
            // a job, so the locked behaviour takes priority over the proximity behaviour.
            return new AgentModule(new IAgentBehaviour[]
            {
                new AdvisorLockedBehaviour(data),
                new KeepInProximityBehaviour(_terrain, _PlayerEntity, data.Unlocked, 3f),
            });
        }
    }
}
