/*
 * Final fishing state: plays the success or fail rod animation and sound from the stored
 * LastSuccess, then returns the player to the default two-handed visual state and settles the
 * catch. Init must run before Process, since it looks up the attached rod and the equipped slot
 * that later steps use. Control passes through animation callbacks: BeginFinalizeFishing,
 * FinalizeFishing, StopUsingTool, FishingFinalized and OnFishingDone. A 5-second timer covers the
 * whole chain and aborts the state if it has not finished.
 */
using GalsaNia.Animations;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Attachment;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Fishing.Messages;
using GalsaNia.Quatatia.Modules.Fishing.Scripts;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Player.Messages;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Sequencer.States;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Fishing.Sequencer.States
{
	public class FishingSequenceCompletion : TimedSequencerState
	{
		private const string STATE_FAIL = "tool_fishing_rod_fail";

		private const string STATE_SUCCESS = "tool_fishing_rod_succes";

		private const float MAX_RUNTIME = 5f;

		private FishingRod _currentrod;

		private GameEntity _owner;

		private FishingData _lastCatch;

		private FishingSpotDataProvider _dataProvider;

		private IInventorySlot currentlyEquippedSlot;

		public FishingSequenceCompletion(GameEntity owner, FishingSpotDataProvider dataProvider, FishingData lastCatch)
		{
			_owner = owner;
			_lastCatch = lastCatch;
			_dataProvider = dataProvider;
		}

		protected override void OnTimerExpire()
		{
			base.OnTimerExpire();
			Abort();
		}

		public override void Init()
		{
			AttachmentModule module = _owner.GetModule<AttachmentModule>();
			GameObject value;
			if (module.AttachedAssets.TryGetValue(FishingModule.TOOL_NAME, out value))
			{
				_currentrod = value.GetComponent<FishingRod>();
			}
			currentlyEquippedSlot = ServiceLocator.Instance.GetService<IEquipmentManager>().EquippedSlot;
		}

		public override void DeInit()
		{
			_currentrod = null;
			currentlyEquippedSlot = null;
		}

		public override void Process()
		{
			BeginFinalizeFishing(_lastCatch.LastSuccess);
		}

		private void BeginFinalizeFishing(bool success)
		{
			StartTimer(MAX_RUNTIME);
			// Puts the bait back and turns the rod animations on again before the special
			// animation plays.
			_currentrod.Reset();
			PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.PlaySpecialAnimation(success ? "tool_fishing_rod_succes" : "tool_fishing_rod_fail", FinalizeFishing, true);
			ServiceLocator.Instance.GetService<ISoundManager>().PlaySound(success ? "pull_fishing_pole_fish" : "pull_fishing_pole_nofish");
		}

		private void FinalizeFishing(AnimationResult result)
		{
			StopUsingTool(FishingFinalized);
		}

		private void StopUsingTool(AnimationCompleteCallback callback)
		{
			string text = FishingModule.TOOL_NAME.ToString();
			// If the equipped item is no longer a rod, FishingFinalized is never reached, and the
			// timer's expiry aborts the state.
			if (currentlyEquippedSlot.Item != null && currentlyEquippedSlot.Item.ProductId.Contains(text))
			{
				PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.SetVisualState("defaultTwoHanded", FishingFinalized);
			}
		}

		private void FishingFinalized(AnimationResult result)
		{
			// Durability loss and energy cost apply only when something was caught; a miss costs
			// neither.
			if (_lastCatch != null && _lastCatch.LastCatch != null)
			{
				ITool extensionData = ((IExtensionDataProvider)currentlyEquippedSlot.Item).GetExtensionData<ITool>();
				ServiceLocator.Instance.GetService<IToolsManager>().ToolUsed(extensionData, currentlyEquippedSlot, _lastCatch.LastCatch.durability_loss);
				if (_dataProvider.Template.EnergyNeeded > 0)
				{
					ServiceLocator.Instance.GetService<IEnergyManager>().ConsumeEnergy(_dataProvider.Template.EnergyNeeded);
				}
			}
			// Called after a catch and after a miss alike.
			_dataProvider.OnPlayerEnterTrigger();
			OnFishingDone();
		}

		/// <summary>
		/// Undoes the attack immunity, movement lock and equipment lock set by
		/// FishingSequencePrepareFishing, then reports the state finished and stops the timer.
		/// </summary>
		public void OnFishingDone()
		{
			PlayerModule.Instance.SetMayBeAttacked(true, MayNotBeAttackedReason.Fishing);
			ServiceLocator.Instance.GetService<IMessageBus>().Publish(new UnSetMovementLockMessage(this, MovementLockType.Fishing));
			ServiceLocator.Instance.GetService<IMessageBus>().Publish(new SetEquipmentLockMessage(this, false));
			OnFinished(this);
			StopTimer();
		}
	}
}
