/*
 * Command named "unlockAdvisor" that unlocks the advisor held by AdvisorModule.Instance. Executing
 * it puts the advisor's animation into its "default" visual state, sets the Unlocked flag,
 * publishes a dust particle effect at the prefab's local position, and then publishes
 * AdvisorUnlockedMessage. A successful result records a tutorial-done tracking event, and a failed
 * one hides the advisor entity.
 */
using GalsaNia.Animations;
using GalsaNia.Quatatia.Modules.Advisor.Messages;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Payment.Store;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Advisor.Commands
{
    public class UnlockAdvisorCommand : AbstractCommand
    {
        public override string CommandName
        {
            get
            {
                return "unlockAdvisor";
            }
        }

        protected override void ExecuteCommand()
        {
            AdvisorModule.Instance.Owner.GetModule<AgentModule>().Controller.AAC.SetVisualState("default", OnDefaultStateReached, false);
            // Set locally straight away, before the command's result comes back.
            AdvisorModule.Instance.Data.Unlocked = true;
            GameObject advisor = (AdvisorModule.Instance.Owner.Renderer as MeshRenderModule).PrefabInstance;
            // The effect is skipped when there is no prefab instance.
            if (advisor != null)
            {
                ParticleVisualEffect effect = new ParticleVisualEffect(advisor.transform.localPosition, Vector3.zero, "DustExplosion");
                _messageBus.Publish(new EffectMessage(this, effect));
            }
            // AdvisorUnlockedCondition raises its progress when it receives this message.
            _messageBus.Publish(new AdvisorUnlockedMessage(this));
        }

        private void OnDefaultStateReached(AnimationResult result)
        {
        }

        public override void ActionDone(GalsaNia.Quatatia.WebServices.DataTransfer.ExecutionBatchResult result)
        {
            base.ActionDone(result);
            GalsaNia.Quatatia.Payment.Store.MobileAppTrackingManager.TrackEvent(GalsaNia.Quatatia.Payment.Store.MobileAppTrackingManager.Events.TutorialDone);
        }

        public override void ActionFailed(GalsaNia.Quatatia.WebServices.DataTransfer.ExecutionBatchResult result)
        {
            base.ActionFailed(result);
            AdvisorModule.Instance.Owner.CurrentState = Core.Game.Entities.GameEntityState.Hidden;
        }

        /// <summary>
        /// Sends no extra fields with the command.
        /// </summary>
        protected override void AddTransferData(Dictionary<string, object> data)
        {
        }
    }
}
