/*
 * Runs a magic skill. The caster turns toward the first target unless casting on itself, the
 * camera may be staged, and the skill animation plays. Player casters also publish a sigil
 * particle effect. After the skill applies, the camera can be restaged to look back from beyond
 * the target. One second later the job is marked done and the camera released. Self-casts use the
 * item camera staging and skip the restage.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Combat.Scripts;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Park;
using System;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Effects.Messages;

namespace GalsaNia.Quatatia.Modules.Combat.Behaviours.Jobs
{
    public class UseMagicJob : AbstractExecuteSkillJob
    {
        private GameEntity _castTarget;
        /// <summary>
        /// Kept here because the base class holds its skill reference privately; the sigil effect
        /// name uses it.
        /// </summary>
        private ICombatSkill _skill;

        public UseMagicJob(ICombatant user, IEnumerable<ICombatant> targets, ICombatSkill skill, ExecuteSkill skillExecuter, Action onDone)
            : base(user, targets, skill, skillExecuter, onDone)
        {
            // First() throws on an empty target list, so a magic job needs at least one target.
            _castTarget = targets.First().Owner;
            _skill = skill;
        }

        protected override void OnStart(GameEntity entity, IAgentController controller)
        {
            // Read before the LookAt below, so camera offsets use the facing the caster had when
            // the job started.
            Vector3 center = controller.AAC.transform.forward;
            if (_castTarget != _user.Owner)
            {
                // The base Start sets _controller before OnStart runs, so it matches controller
                // here.
                _controller.AAC.transform.LookAt((_castTarget.Renderer as MeshRenderModule).PrefabInstance.transform.position);
            }

            if (_useDynamicCam)
            {
                Vector3 start = controller.AAC.transform.position;
                GameEntity user = _user.Owner;
                if (_castTarget != _user.Owner)
                {
                    DynamicCombatCam.Instance.StageMagicUsage(start + center, (user.Renderer as MeshRenderModule).PrefabInstance.transform.position, 3);
                }
                else
                {
                    DynamicCombatCam.Instance.StageItemUsage(start + center, (user.Renderer as MeshRenderModule).PrefabInstance.transform.position, 3);
                }
            }

            PlaySkillAnimation();

            // Only Player casters show the sigil effect, which is named after the skill effect with
            // "_sigil" appended.
            if (_user.Data.Faction == CombatFaction.Player)
            {
                SkillParticelEffect sigil = new Quatatia.Modules.Combat.Skills.SkillParticelEffect(_user.Owner, _skill.Effect + "_sigil");
                ServiceLocator.Instance.GetService<IMessageBus>().Publish(new EffectMessage(this, sigil));
            }
        }

        protected override void OnSkillExecuted()
        {
            base.OnSkillExecuted();

            if (_useDynamicCam && _castTarget != _user.Owner)
            {
                var start = _controller.AAC.transform.position;
                var targetEntity = (_castTarget.Renderer as MeshRenderModule).PrefabInstance.transform.position;
                var dir = (targetEntity - start).normalized;
                // Stages from the point one unit beyond the target along the caster-to-target
                // line, paired with the caster's position.
                DynamicCombatCam.Instance.StateMagicEffect(targetEntity + dir, start, 2);
            }

            ServiceLocator.Instance.GetService<ICoroutineStarter>().StartCoroutine(FinishJob());
        }

        private System.Collections.IEnumerator FinishJob()
        {
            yield return new UnityEngine.WaitForSeconds(1);
            DoneForced = true;
            DynamicCombatCam.Instance.DeActivate();
        }
    }
}
