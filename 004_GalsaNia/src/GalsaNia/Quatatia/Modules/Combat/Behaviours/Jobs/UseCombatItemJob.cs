/*
 * Runs an item skill. OnStart can stage the item camera between a point just in front of the user
 * and the first target, then plays the skill animation. Once the skill applies, a coroutine waits
 * one second before marking the job done and releasing the camera.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Combat.Scripts;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using System;

namespace GalsaNia.Quatatia.Modules.Combat.Behaviours.Jobs
{
    public class UseCombatItemJob : AbstractExecuteSkillJob
    {
        public UseCombatItemJob(ICombatant user, IEnumerable<ICombatant> targets, ICombatSkill skill, ExecuteSkill skillExecuter, Action onDone)
            : base(user, targets, skill, skillExecuter, onDone)
        {
        }

        protected override void OnStart(GameEntity entity, IAgentController controller)
        {
            if (_useDynamicCam)
            {
                var start = controller.AAC.transform.position;
                // First() throws on an empty target list, so this branch needs at least one
                // target.
                var targetEntity = _targets.First().Owner;
                DynamicCombatCam.Instance.StageItemUsage(start + controller.AAC.transform.forward, ((targetEntity.Renderer) as MeshRenderModule).PrefabInstance.transform.position, 3);
            }

            PlaySkillAnimation();
        }

        protected override void OnSkillExecuted()
        {
            base.OnSkillExecuted();
            ServiceLocator.Instance.GetService<ICoroutineStarter>().StartCoroutine(FinishJob());
        }

        private System.Collections.IEnumerator FinishJob()
        {
            // Until DoneForced is set, IsDone keeps reporting the job as running.
            yield return new UnityEngine.WaitForSeconds(1);
            DoneForced = true;
            DynamicCombatCam.Instance.DeActivate();
        }
    }
}
