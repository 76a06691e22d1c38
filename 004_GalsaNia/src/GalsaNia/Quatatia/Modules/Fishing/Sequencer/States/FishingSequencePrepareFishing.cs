/*
 * Gets a fishing tool ready before the cast. Process asks the tools manager for a slot fit for
 * fishing, and the state aborts if there is none. Otherwise it locks equipment and movement and
 * makes the player not attackable; FishingSequenceCompletion releases these locks. With the tool
 * already equipped it finishes at once. Otherwise it follows a chain of subscriptions: an
 * EquippedMessage for a rod, then an AttachMessage, then an EquippingFinishedMessage. A failed
 * equip animation, or the 5-second timer running out, aborts the state.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Attachment.Messages;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Player.Messages;
using GalsaNia.Quatatia.Sequencer.States;

namespace GalsaNia.Quatatia.Modules.Fishing.Sequencer.States
{
	public class FishingSequencePrepareFishing : TimedSequencerState
	{
		private const float MAX_RUNTIME = 5f;

		private MessageSubscriptionToken _equipToken;

		private MessageSubscriptionToken _attachMessageToken;

		private MessageSubscriptionToken _finishEquippingToken;

		private MessageSubscriptionToken _failToken;

		private EnsuredService<IMessageBus> _messageBus = new EnsuredService<IMessageBus>();

		protected override void OnTimerExpire()
		{
			base.OnTimerExpire();
			Abort();
		}

		public override void DeInit()
		{
			base.DeInit();
		}

		public override void Process()
		{
			IToolsManager toolsManager = ServiceLocator.Instance.GetService<IToolsManager>();
			// Subscribing before the slot is selected means an EquippedMessage sent during
			// selection is not missed.
			_equipToken = _messageBus.Service.Subscribe<EquippedMessage>(OnEquippedMessage);
			StartTimer(MAX_RUNTIME);
			bool isAlreadyEquipped;
			// If a fitting tool is already equipped, no equip messages are waited for.
			if (toolsManager.GetAndSelectSlotForActivityTypes(FishingModule.FishingActivity, out isAlreadyEquipped) == null)
			{
				StopTimer();
				Abort();
				return;
			}
			// The locks are set only when a tool slot was found.
			_messageBus.Service.Publish(new SetEquipmentLockMessage(this, true));
			_messageBus.Service.Publish(new SetMovementLockMessage(this, MovementLockType.Fishing));
			PlayerModule.Instance.SetMayBeAttacked(false, MayNotBeAttackedReason.Fishing);
			if (isAlreadyEquipped)
			{
				_equipToken.Dispose();
				Finish();
			}
		}

		private void Finish()
		{
			StopTimer();
			if (OnFinished != null)
			{
				OnFinished(this);
			}
		}

		private void OnEquippedMessage(EquippedMessage msg)
		{
			string rodToolName = FishingModule.TOOL_NAME.ToString();
			// Messages for items that are not rods are ignored, and the subscription stays open.
			if (msg.Slot.Item != null && msg.Slot.Item.ProductId.ToString().Contains(rodToolName))
			{
				_equipToken.Dispose();
				_equipToken = null;
				_failToken = _messageBus.Service.Subscribe<EquippingAnimationFailedMessage>(OnEquippingFailed);
				_attachMessageToken = _messageBus.Service.Subscribe<AttachMessage>(OnAttachMessage);
			}
		}

		private void OnEquippingFailed(EquippingAnimationFailedMessage obj)
		{
			if (_failToken != null)
			{
				_failToken.Dispose();
				_failToken = null;
			}
			Abort();
		}

		private void OnAttachMessage(AttachMessage msg)
		{
			// Once the attach has happened, an equip animation failure no longer aborts the state.
			if (_failToken != null)
			{
				_failToken.Dispose();
				_failToken = null;
			}
			if (_attachMessageToken != null)
			{
				_attachMessageToken.Dispose();
				_attachMessageToken = null;
				_finishEquippingToken = _messageBus.Service.Subscribe<EquippingFinishedMessage>(OnEquippingFinished);
			}
		}

		private void OnEquippingFinished(EquippingFinishedMessage obj)
		{
			if (_finishEquippingToken != null)
			{
				_finishEquippingToken.Dispose();
				_finishEquippingToken = null;
				Finish();
			}
		}

		/// <summary>
		/// Drops the equip and attach subscriptions before the base abort runs.
		/// </summary>
		protected override void Abort()
		{
			if (_attachMessageToken != null)
			{
				_attachMessageToken.Dispose();
				_attachMessageToken = null;
			}
			if (_equipToken != null)
			{
				_equipToken.Dispose();
				_equipToken = null;
			}
			base.Abort();
		}
	}
}
