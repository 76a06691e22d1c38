/*
 * Builds combatant entities for a fight on top of CharacterFactory. AddModules chooses the data
 * provider by data type. Enemy data gets an EnemyCombatantDataProvider built from its template.
 * Equippable data gets an EquippableCombatantDataProvider, whose energy comes from its own
 * ICombatantEnergy maximum or, for the player, from the user's energy manager. Every entity then
 * receives animation, pin and target modules, and player-faction entities also get an attachment
 * module. Agents start with no behaviours, so only jobs queued by the combatant drive them, and
 * new entities are put in the Transfer state.
 */
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Attachment;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Enemies.Park;
using GalsaNia.Quatatia.Modules.Items;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Resource;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.ValueObjects;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Combat.Entities
{
    public class CombatantFactory : CharacterFactory<ICombatantData>
    {
        private readonly ISkillManager _skillManager;
        private readonly IGameObjectPool _pool;
        private readonly IEnergyManager _userEnergyManager;
        private readonly IUserManager _userManager;
        private readonly IInputManager _inputManager;

        public CombatantFactory(IInstanceManager instanceManager, IMessageBus messageBus, ISkillManager skillManager, 
            IGameObjectPool pool, IUserManager userManager, IEnergyManager userEnergyManager, IInputManager inputManager) : base(instanceManager, messageBus)
        {
            _skillManager = skillManager;
            _pool = pool;
            _userManager = userManager;
            _userEnergyManager = userEnergyManager;
            _inputManager = inputManager;
        }

        protected override void AddModules(GameEntity entity, ICombatantData data)
        {
            base.AddModules(entity, data);

            ICombatant combatant = null;

            if (data is VOEnemyCombatantData)
            {
                VOEnemyCombatantData combatantData = (VOEnemyCombatantData) data;
                VOEnemyTemplate template = ServiceLocator.Instance.GetService<IFactoryManager>().GetFactory<EnemyFactory>().Templates.GetTemplate(combatantData.EnemyTemplateId);
                combatant = new EnemyCombatantDataProvider(combatantData, template, _skillManager, _messageBus);
            } else if (data is IEquippableCombatantData)
            {
                float energy;
                int maxEnegry;

                // Combatants with their own energy start full, with the maximum truncated to int.
                if(data is ICombatantEnergy)
                {
                    energy = (data as ICombatantEnergy).MaxEnergy;
                    maxEnegry = (int) energy;
                } else
                {
                    // The player enters combat with the user's current energy, so energy spent
                    // outside combat carries in.
                    energy = _userEnergyManager.EnergyData.CurrentEnergy;
                    maxEnegry = _userEnergyManager.EnergyData.MaxEnergy;
                }

                combatant = new EquippableCombatantDataProvider((VOEquippableCombatantData)data, _skillManager, _messageBus, energy, maxEnegry);
            }

            // The combatant module is added before CombatantTargetModule, which holds a reference
            // to the same provider.
            entity.AddModule(combatant);
            entity.AddModule(new AnimationModule());
            entity.AddModule(new PinModule(_messageBus, _instanceManager, PinPosition.Transform));
            entity.AddModule(new CombatantTargetModule(_inputManager, combatant));

            if(data.Faction == CombatFaction.Player)
            {
                entity.AddModule(new AttachmentModule(_pool, _messageBus));
            }
        }

        protected override AgentModule CreateAgentModule(string id, ICombatantData data)
        {
            return new AgentModule(Enumerable.Empty<IAgentBehaviour>());
        }

        protected override void ModifyEntity(GameEntity entity, ICombatantData data)
        {
            base.ModifyEntity(entity, data);
            // Set after the base modification, so it overrides any state chosen there.
            entity.CurrentState = GameEntityState.Transfer;
        }
    }
}
