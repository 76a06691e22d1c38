/*
 * Casts the rod at the fishing spot. Process finds the rod attached under the fishing tool name
 * and aims it at the spot's position. It hooks CastCompleted to the rod and registers the rod for
 * the owner's animation events, so the tool animation's "staging" event can start the cast.
 * Without a rod the state aborts. CastCompleted stops the 5-second timer, unregisters the rod and
 * finishes; if the timer runs out first, the state aborts.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Scripts.Animations;
using GalsaNia.Quatatia.Modules.Attachment;
using GalsaNia.Quatatia.Modules.Fishing.Scripts;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Sequencer.States;
using GalsaNia.Quatatia.User.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Fishing.Sequencer.States
{
	public class FishingSequencePrepareRodAndCast : TimedSequencerState
	{
		private const float MAX_RUNTIME = 5f;

		private GameEntity _owner;

		private FishingSpotDataProvider _fishingSpot;

		private FishingRod _currentRod;

		public FishingSequencePrepareRodAndCast(GameEntity owner, FishingSpotDataProvider fishingSpot)
		{
			_owner = owner;
			_fishingSpot = fishingSpot;
		}

		protected override void OnTimerExpire()
		{
			base.OnTimerExpire();
			Abort();
		}

		public override void Process()
		{
			AttachmentModule module = _owner.GetModule<AttachmentModule>();
			GameObject value;
			if (module.AttachedAssets.TryGetValue(FishingModule.TOOL_NAME, out value))
			{
				StartTimer(MAX_RUNTIME);
				_currentRod = value.GetComponent<FishingRod>();
				_currentRod.TargetPosition = _fishingSpot.GetPosition();
				_currentRod.OnCastComplete = CastCompleted;
				(_owner.Renderer as MeshRenderModule).PrefabInstance.GetComponent<IAnimationEventHandler>().Register(_currentRod);
				ServiceLocator.Instance.GetService<IMessageBus>().Publish(new PlayToolAnimationMessage(this, false, true));
			}
			else
			{
				Abort();
			}
		}

		private void CastCompleted()
		{
			StopTimer();
			(_owner.Renderer as MeshRenderModule).PrefabInstance.GetComponent<IAnimationEventHandler>().UnRegister(_currentRod);
			if (OnFinished != null)
			{
				OnFinished(this);
			}
		}
	}
}
