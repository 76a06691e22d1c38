/*
 * Base for agent jobs that play a combat skill's animation and apply the skill once. Start records
 * the controller, runs the subclass's OnStart and shows the skill name. The subclass then calls
 * PlaySkillAnimation, and the skill applies on whichever comes first: an animation "hit" event or
 * animation completion. The job reports done only once a subclass sets DoneForced. Stop calls the
 * completion callback, resets and turns the unit, and unregisters from animation events. A
 * countdown shared by all jobs decides which skills use the dynamic camera.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Scripts.Animations;
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Combat.Scripts;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Animations.Config;
using GalsaNia.Animations;

namespace GalsaNia.Quatatia.Modules.Combat.Behaviours.Jobs
{
    public abstract class AbstractExecuteSkillJob : IAnimationEventListener, IBehaviourJob
    {
        protected ICombatant _user;
        protected IEnumerable<ICombatant> _targets;
        protected IAgentController _controller;

        private ICombatSkill _skill;
        private Action _onDone;
        private bool _skillExecuted;
        /// <summary>
        /// Static, so all jobs share it. Each Start decrements it, and a Stop that finds it at or
        /// below 0 resets it to 2 or 3, since Range's int maximum is exclusive. Starting at 1, the
        /// first job uses the dynamic camera; after a reset to 3, the third following job does.
        /// </summary>
        private static int _dynamicCamCountdown = 1;
        protected bool _useDynamicCam
        {
            get
            {
                return _dynamicCamCountdown <= 0;
            }
        }

        private IMessageBus _bus;
        private ExecuteSkill _executeSkill;

        public AbstractExecuteSkillJob(ICombatant user, IEnumerable<ICombatant> targets, ICombatSkill skill, ExecuteSkill skillExecuter, Action onDone)
        {
            _user = user;
            _targets = targets;
            _skill = skill;
            _onDone = onDone;

            _bus = ServiceLocator.Instance.GetService<IMessageBus>();
            _executeSkill = skillExecuter;
        }

        public bool DoneForced { get; set; }
        public bool IsDone(GameEntity entity, IAgentController controller)
        {
            return DoneForced;
        }

        public bool JobStarted { get; set; }
        public void Start(GameEntity entity, IAgentController controller)
        {
            // The decrement happens before OnStart, so the subclass sees this job's own
            // _useDynamicCam value.
            _dynamicCamCountdown--;

            _controller = controller;
            OnStart(entity, controller);
            JobStarted = true;

            // Show name of skill
            _bus.Publish(new ShowFadingTextMessage(this, _skill.GetTranslatedName(), 1.5f, 0.5f));
        }

        protected void PlaySkillAnimation()
        {
            (_user.Owner.Renderer as MeshRenderModule).PrefabInstance.GetComponent<IAnimationEventHandler>().Register(this);
            // Registration must come before the animation plays so a "hit" event can reach
            // OnAnimationEvent; Stop removes it.
            _controller.AAC.PlayAnimation(_user.Owner.GetModule<GameObjectDefinition>().CombatSkillAnimations[_skill.Animation] + _user.GetAnimationSuffix(), OnAnimComplete);
        }

        protected virtual void OnAnimComplete(AnimationResult result)
        {
            CallExecuteSkill();
        }

        public void Update(GameEntity entity, IAgentController controller, float dtime)
        {
        }

        protected abstract void OnStart(GameEntity entity, IAgentController controller);
        public void Stop(GalsaNia.Core.Game.Entities.GameEntity entity, IAgentController controller)
        {
            if (_dynamicCamCountdown <= 0)
            {
                _dynamicCamCountdown = UnityEngine.Random.Range(2, 4);
            }

            // Stop resets the controller and turns the unit to face its side: 90 degrees for Player
            // and -90 otherwise.
            _onDone.Invoke();
            controller.Reset();
            controller.AAC.transform.eulerAngles = new UnityEngine.Vector3(0, _user.Data.Faction == CombatFaction.Player ? 90 : -90);
            (_user.Owner.Renderer as MeshRenderModule).PrefabInstance.GetComponent<IAnimationEventHandler>().UnRegister(this);
        }

        public void OnAnimationEvent(AnimationEventConfig animationEventConfig)
        {
            if (animationEventConfig.Properties.GetProperty<string>("type", null) == "hit")
            {
                CallExecuteSkill();
            }
        }

        private void CallExecuteSkill()
        {
            // The guard makes the skill apply once, whichever of the hit event and animation
            // completion comes first.
            if (!_skillExecuted)
            {
                _executeSkill(_skill, _targets);
                OnSkillExecuted();
                _skillExecuted = true;
            }
        }

        protected virtual void OnSkillExecuted()
        {

        }
    }
}
