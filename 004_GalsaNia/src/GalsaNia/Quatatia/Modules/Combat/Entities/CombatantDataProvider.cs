/*
 * Base combat module for a game entity. It exposes a combatant's data, health and energy and
 * carries out its skills. Subclasses supply stats, skills and an AI strategy, and health starts at
 * the Health stat during construction. Each health or energy change publishes
 * CombatantDataChangedMessage on the bus. When the data is not ICombatantEnergy, energy is also
 * written to the player_combat_energy PlayerPrefs key that CombatCanceledCommand reads. Skills run
 * as agent behaviour jobs, which call back into ExecuteSkill to apply them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Combat.AI;
using GalsaNia.Quatatia.Modules.Combat.Behaviours;
using GalsaNia.Quatatia.Modules.Combat.Behaviours.Jobs;
using GalsaNia.Quatatia.Modules.Combat.Equipment;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Combat.Skills.Actions;
using GalsaNia.Quatatia.Modules.Combat.Stats;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Enemies.Park;
using GalsaNia.Quatatia.Modules.Items;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.User;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Combat.Entities
{
    public abstract class CombatantDataProvider<TData> : IGameEntityModule, ICombatant, IRenderListenerModule where TData : VOCombatantData
    {
        protected IMessageBus _bus;
        protected ISkillManager _skillManager;

        protected TData _data;

        public CombatantDataProvider(TData data, ISkillManager skillManager, IMessageBus bus, float availableEnergy, int maxEnergy)
        {
            _data = data;
            _skillManager = skillManager;
            _bus = bus;

            CurrentEnergy = availableEnergy;
            MaxEnergy = maxEnergy;

            // InitHealth runs inside this base constructor, so GetStat overrides must rely only on
            // _data and not on fields a subclass sets after the base call.
            InitHealth();
        }

        /// <summary>
        /// ReceiveDamage, HealDamage, BeginSkillUsage and OnRendererInit read Owner, so it must be
        /// set before combat starts.
        /// </summary>
        public GameEntity Owner { get; set; }

        public float CurrentEnergy { get; private set; }

        public int MaxEnergy { get; private set; }

        protected virtual void InitHealth()
        {
            _data.CurrentHealth = GetStat(StatType.Health);
            _data.MaxHealth = _data.CurrentHealth;
        }

        public ICombatantData Data
        {
            get { return _data; }
        }

        public string IconName
        {
            get { return _data.IconName; }
        }

        public bool MayBeAttacked
        {
            get { return true; }
        }

        public MongoId Id
        {
            get { return ServiceLocator.Instance.GetService<IUserManager>().User.Id; }
        }

        /// <summary>
        /// Health is clamped at zero. For example, 5 health and 8 damage leave 0, yet the scrolling
        /// text shows 8. At zero the entity switches to the "dead" visual state instead of playing
        /// the damage animation.
        /// </summary>
        public void ReceiveDamage(int amount)
        {
            _data.CurrentHealth = Math.Max(0, _data.CurrentHealth - amount);

            _bus.Publish(new CombatantDataChangedMessage(this, this));

            _bus.Publish(new ShowScrollingMessageMessage(this, amount.ToString(), Color.white, Owner.Spatial.Cell, default(Vector2), null));

            if(_data.CurrentHealth == 0)
            {
                Owner.GetModule<AnimationModule>().SetVisualState("dead");
            } 
            else
            {
                // The animation name is "fight_damage" plus the subclass suffix, which is empty in
                // this base class.
                Owner.GetModule<AnimationModule>().PlayAnimation("fight_damage" + GetAnimationSuffix(), null, false);
            }
 
            Logger.Log(_data.Faction + " received " + amount + " damage");
        }

        public virtual string GetAnimationSuffix()
        {
            return string.Empty;
        }

        /// <summary>
        /// Healing is capped at the Health stat. For example, a stat of 30, current health of 25
        /// and a heal of 10 give 30, while the text still shows 10.
        /// </summary>
        public void HealDamage(int heal)
        {
            _bus.Publish(new ShowScrollingMessageMessage(this, heal.ToString(), Color.green, Owner.Spatial.Cell, default(Vector2), null));

            _data.CurrentHealth = Math.Min(GetStat(StatType.Health), _data.CurrentHealth + heal);
            _bus.Publish(new CombatantDataChangedMessage(this, this));
        }

        /// <summary>
        /// Energy changes are applied as given, without checking MaxEnergy or zero. Only the
        /// player's combatant, whose data lacks ICombatantEnergy, persists its value to
        /// PlayerPrefs.
        /// </summary>
        public void HealEnergy(int amount)
        {
            CurrentEnergy = CurrentEnergy + amount;
            _bus.Publish(new CombatantDataChangedMessage(this, this));

            if (!(Data is ICombatantEnergy))
            {
                PlayerPrefs.SetFloat("player_combat_energy", CurrentEnergy);
            }
        }

        public void RemoveEnergy(int amount)
        {
            CurrentEnergy = CurrentEnergy - amount;
            _bus.Publish(new CombatantDataChangedMessage(this, this));

            if (!(Data is ICombatantEnergy))
            {
                PlayerPrefs.SetFloat("player_combat_energy", CurrentEnergy);
            }
        }

        /// <summary>
        /// The skill cost is taken as soon as the job is queued, before the skill executes. Usage
        /// types other than melee and item fall through to the magic job.
        /// </summary>
        public void BeginSkillUsage(ICombatSkill skill, IEnumerable<ICombatant> targets, Action OnFinished)
        {
            RemoveEnergy(skill.Costs);
            switch(skill.UsageType)
            {
                case CombatSkillUsageType.MeleeAttack:
                    Owner.GetModule<AgentModule>().AddBehaviourJob(new MeleeAttackJob(this, targets, skill, ExecuteSkill, OnFinished));
                    break;
                case CombatSkillUsageType.UseItem:
                    Owner.GetModule<AgentModule>().AddBehaviourJob(new UseCombatItemJob(this, targets, skill, ExecuteSkill, OnFinished));
                    break;
                case CombatSkillUsageType.Magic:
                default:
                    Owner.GetModule<AgentModule>().AddBehaviourJob(new UseMagicJob(this, targets, skill, ExecuteSkill, OnFinished));
                    break;
            }
        }

        /// <summary>
        /// Validation runs before any effect, so an invalid target or several targets for a
        /// single-target skill throw with nothing applied. Otherwise each target gets one particle
        /// effect, then every action runs in order against the whole target list.
        /// </summary>
        private void ExecuteSkill(ICombatSkill skill, IEnumerable<ICombatant> targets)
        {
            if (targets.Any(t => !skill.IsValidTarget(this, t)))
            {
                throw new Exception("Invalid targets provided");
            }

            if (skill.TargetType == TargetType.SingleTarget && targets.Count() > 1)
            {
                throw new Exception("Selected more than 1 target for ST attack");
            }

            foreach (ICombatant target in targets)
            {
                SkillParticelEffect effect = new SkillParticelEffect(target.Owner, skill.Effect);
                _bus.Publish(new EffectMessage(this, effect));
            }

            foreach (ISkillAction action in skill.Actions)
            {
                action.Execute(this, targets, skill);
            }
        }

        public abstract int GetStat(StatType stat);

        public abstract IEnumerable<ICombatSkill> GetSkills();

        public abstract AIStrategy GetAIStrategy();

        /// <summary>
        /// Player-faction combatants face 90 degrees around the y axis and all others face -90.
        /// </summary>
        public void OnRendererInit()
        {
            (Owner.Renderer as MeshRenderModule).PrefabInstance.transform.eulerAngles = new Vector3(0, Data.Faction == CombatFaction.Player ? 90 : -90, 0);
        }
    }
}
