/*
 * Middle fishing state: opens the catch popup for the fishing spot and waits for a
 * FishingDoneMessage. The first such message ends the subscription. It also copies the catch and
 * the success flag into the FishingData given to the constructor, which FishingSequenceCompletion
 * reads as LastCatch and LastSuccess.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Fishing.Messages;
using GalsaNia.Quatatia.Modules.Fishing.Notifications;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Sequencer.States;

namespace GalsaNia.Quatatia.Modules.Fishing.Sequencer.States
{
	public class FishingSequenceFishing : AbstractSequencerState
	{
		private FishingSpotDataProvider _dataProvider;

		private MessageSubscriptionToken _fishingFinishedToken;

		private FishingData _lastFishing;

		public FishingSequenceFishing(FishingSpotDataProvider dataProvider, FishingData lastFishing)
		{
			_dataProvider = dataProvider;
			_lastFishing = lastFishing;
		}

		public override void Process()
		{
			ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(CatchFishNotification), new NotificationButton[0], new CatchFishNotificationData
			{
				DataProvider = _dataProvider
			})));
			_fishingFinishedToken = ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<FishingDoneMessage>(OnFishingDone);
		}

		private void OnFishingDone(FishingDoneMessage obj)
		{
			// A later message finds the token null and leaves the stored result as it is, but
			// still reports the state finished.
			if (_fishingFinishedToken != null)
			{
				_fishingFinishedToken.Dispose();
				_fishingFinishedToken = null;
				_lastFishing.LastCatch = obj.Catched;
				_lastFishing.LastSuccess = obj.Success;
			}
			OnFinished(this);
		}
	}
}
