/*
 * Runs a melee skill as a run-in, strike and jump-back. OnStart sends the unit running to the cell
 * in front of the first target. On arrival it faces the target and plays the skill animation. On
 * completion it hops back along an arc to the node it stood on when the job was built, then marks
 * the job done. If the target cannot be reached, the job also ends. With the dynamic camera
 * active, the camera is staged on the approach, restaged behind the attacker at the strike, and
 * released after it.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Combat.Scripts;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using System;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Combat.Messages;
using GalsaNia.Core.Messages;
using GalsaNia.Scripts.UI;
using GalsaNia.Scripts.Animations;
using GalsaNia.Animations.Config;
using GalsaNia.Animations;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Combat.Behaviours.Jobs
{
    public class MeleeAttackJob : AbstractExecuteSkillJob
    {
        private ITerrain _terrain;
        private GalsaNia.Quatatia.Terrain.Navigation.NavigationNode _startNode;

        public MeleeAttackJob(ICombatant user, IEnumerable<ICombatant> targets, ICombatSkill skill, ExecuteSkill skillExecuter, Action onDone)
            : base(user, targets, skill, skillExecuter, onDone)
        {
            _terrain = ServiceLocator.Instance.GetService<ITerrain>();
            // Captured at construction, so the jump-back returns to the cell the user occupied
            // then.
            _startNode = _terrain.GetNavigationNode(user.Owner.Spatial.Cell); 
        }

        protected override void OnStart(GameEntity entity, IAgentController controller)
        {
            if (_useDynamicCam)
            {
                DynamicCombatCam.Instance.StageMeleeAttack(_user.Owner.Spatial.Cell.ToWorldPos(), _targets.First().Owner.Spatial.Cell.ToWorldPos(), 3);
            }

            ICombatant target = _targets.First();
            // Adds the target prefab's forward vector, which has unit length, giving the point one
            // unit in front of where the target faces.
            Vector3 attackPosition = target.Owner.Spatial.Cell.ToWorldPos() + (target.Owner.Renderer as MeshRenderModule).PrefabInstance.transform.forward;
            // Casting to short truncates each coordinate toward zero when picking the grid node.
            NavigationNode targetNode = _terrain.GetNavigationNode((short)attackPosition.x, (short)attackPosition.y, (short)attackPosition.z);
            controller.SetMovementTarget(targetNode, MoveSpeed.Run, OnTargetReached, () => DoneForced = true);
        }

        private void OnTargetReached()
        {
            (_user.Owner.Renderer as MeshRenderModule).PrefabInstance.transform.LookAt((_targets.First().Owner.Renderer as MeshRenderModule).PrefabInstance.transform.position);

            if (_useDynamicCam)
            {
                DynamicCombatCam.Instance.DeActivate();
                // Remember forward-position
                var attackCenter = _controller.AAC.transform.forward;
                // Stages the camera from one unit behind the attacker toward the target.
                DynamicCombatCam.Instance.StageMeleeAttack(_controller.AAC.transform.position - attackCenter, _targets.First().Owner.Spatial.Cell.ToWorldPos(), 2);
            }

            PlaySkillAnimation();
        }

        protected override void OnAnimComplete(AnimationResult result)
        {
            // Applies the skill first, unless a hit event already did.
            base.OnAnimComplete(result);

            DynamicCombatCam.Instance.DeActivate();
            
            // Remember forward-position
            Vector3 attackCenter = (_controller.AAC.transform.position - _startNode.Center).normalized;

            // Jump to startnode
            _controller.AAC.transform.forward = attackCenter;

            // The path has four points. Its two middle points both sit at the midpoint between the
            // unit and the start node, raised 2 units. So the unit travels an arc back in 0.25
            // seconds while facing away from the start node, as set just above.
            LTDescr jumpBack = LeanTween.move(_controller.AAC.gameObject,
                new Vector3[]
                {
                    _controller.AAC.transform.position,
                    _controller.AAC.transform.position - ((_controller.AAC.transform.position - (_startNode.Center)) / 2) + new Vector3(0, 2, 0),
                    _controller.AAC.transform.position - ((_controller.AAC.transform.position - (_startNode.Center)) / 2) + new Vector3(0, 2, 0),
                    _startNode.Center
                }, .25f);

            _controller.AAC.GetComponent<Animator>().SetBool("Falling", true);
            jumpBack.onComplete = OnStartReached;
            jumpBack.setOnUpdateVector3(OnUpdateJump);
            jumpBack.tweenType = LeanTweenType.easeInOutSine;
        }

        private void OnUpdateJump(Vector3 obj)
        {
            // Clears Falling before the tween ends, once the unit is within 2 units of the start
            // node.
            if (Vector3.Distance(_controller.AAC.transform.position, _startNode.Center) < 2f)
            {
                _controller.AAC.GetComponent<Animator>().SetBool("Falling", false);
            }
        }

        private void OnStartReached()
        {
            _controller.AAC.GetComponent<Animator>().SetBool("Falling", false);
            // Snaps the controller onto the start cell after the tween, then ends the job.
            _controller.MoveToCell(_startNode.FromNavigationNode());
            DoneForced = true;
        }
    }
}
