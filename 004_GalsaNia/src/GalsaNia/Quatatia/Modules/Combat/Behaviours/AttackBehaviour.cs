/*
 * Triggers a combat encounter when an enemy agent gets near the player. On each FillQueue it
 * checks three things: the player may be attacked, the two entities' center cells lie within one
 * world unit of each other, and no dialogue is running. If all hold, it publishes an
 * EnemyEncounteredMessage carrying the enemy's data. It never enqueues a job.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Combat.Messages;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Enemies;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Core.Util;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Combat.Behaviours
{
    public class AttackBehaviour : IAgentBehaviour
    {
        private GameEntity _targetEntity;
        private float _attackDistance;
        /// <summary>
        /// The squared range lets FillQueue compare against sqrMagnitude without taking a square
        /// root.
        /// </summary>
        private float _attackDistanceSqr;
        private PlayerModule _playerModule;
        private EnemyDataProvider _data;

        private IDialogueManager _dialogueManager;

        public AttackBehaviour(EnemyDataProvider data, GameEntity targetEntity)
        {
            _data = data;
            _targetEntity = targetEntity;
            // The target must carry a PlayerModule, because its MayBeAttacked flag gates every
            // encounter.
            _playerModule = targetEntity.GetModule<PlayerModule>();
            _attackDistance = 1f;
            _attackDistanceSqr = _attackDistance * _attackDistance;

            _dialogueManager = ServiceLocator.Instance.GetService<IDialogueManager>();
        }

        public void FillQueue(System.Collections.Generic.Queue<IBehaviourJob> jobs, GalsaNia.Core.Game.Entities.GameEntity owner, float dtime, IAgentController ctrl)
        {
            if (_playerModule.MayBeAttacked)
            {
                Vector3 ownerPos = owner.Spatial.CenterCell.ToWorldPos();
                Vector3 targetPos = _targetEntity.Spatial.CenterCell.ToWorldPos();
                float dist = (ownerPos - targetPos).sqrMagnitude;
                // The message is published on each call for which all three conditions hold.
                if (dist <= _attackDistanceSqr && !_dialogueManager.InDialogue)
                {
                    // Start attack
                    ServiceLocator.Instance.GetService<IMessageBus>().Publish(new EnemyEncounteredMessage(this, _data));
                }
            }
        }

        public void ResetTime()
        {
        }
    }
}
