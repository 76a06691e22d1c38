/*
 * Collects server commands in one lazy ExecutionBatch and sends them through IBatchService. A send
 * happens when 15 seconds of update time have built up, or at once when the game is paused.
 * InitializeSelf must run first, because it hooks the service's complete and error events and
 * subscribes to pause messages. SetUpdater must also run, because it registers the timer. When a
 * response arrives with the lazy batch's id, each result is routed by position to the entry that
 * was sent at that index. That entry's target gets ActionDone or ActionFailed, and then the batch
 * is reset so it can send again. Service errors end the game through a TerminateGameMessage.
 */
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.WebServices;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.Agriculture.Park;
using GalsaNia.Quatatia.Modules.Buildings;
using GalsaNia.Quatatia.Modules.Enclosures;
using GalsaNia.Quatatia.Modules.Enemies.Park;
using GalsaNia.Quatatia.Modules.Error;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Villagers;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.Modules.Containers;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles;
using GalsaNia.Quatatia.Modules.Grounds;
using GalsaNia.Quatatia.Modules.Fishing;
using GalsaNia.Quatatia.Modules.Barricades;
using GalsaNia.Quatatia.Modules.Portals;
using GalsaNia.Quatatia.Modules.Enemies;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using GalsaNia.Quatatia.Park.Messages;
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.WebServices.Batches
{
    public class BatchManager : InitializableService, IUpdatable, IBatchManager
	{
		/// <summary>
		/// Measured in the same units as the dtime passed to TimedUpdate.
		/// </summary>
		private const int BATCH_TIMER_DELAY = 15;
		private IBatchService _batchService;
		
		private ExecutionBatch _lazyBatch;
		
		private float _lazyBatchTimer;

        public BatchManager(IMessageBus messageBus, IBatchService batchService) : base(messageBus)
		{
			_batchService = batchService;
			_lazyBatch = new ExecutionBatch("batch_lazy");
			// The batch calls back into ExecuteBatch with its payload, and that is what sends it
			// to the service.
			_lazyBatch.ExecutionDelegate = ExecuteBatch;
		}

		public override int PriorityNum { get { return 4; } }

		public ExecutionBatch LazyBatch { get { return _lazyBatch; } }

		public void ExecuteBatch(ExecutionBatch batch, List<Dictionary<string, object>> data)
		{
			_batchService.ExecuteBatch(data, batch.Id);
		}

		public void SetUpdater(IUpdater updater)
		{
			updater.AddUpdatable(this);
		}

		public bool TimedUpdate(float dtime)
		{
			// With a dtime of 0.5, the timer reaches 15 on the 30th call and the batch is flushed.
			// The timer is reset even when Execute sends nothing because the batch is paused,
			// empty or already in flight.
			_lazyBatchTimer += dtime;
			if (_lazyBatchTimer >= BATCH_TIMER_DELAY)
			{
				_lazyBatch.Execute();
				_lazyBatchTimer = 0f;
			}
			return true;
		}

        protected override void InitializeSelf()
        {
			_batchService.executeBatch.OnComplete += executeBatch_OnComplete;
			_batchService.executeBatch.OnError += OnError;

			AddSubscribtionForCleanup(_bus.Subscribe<GamePausedMessage>((GamePausedMessage msg) => OnGamePaused(msg)));
			IsInitializedSelf = true;
		}

		private void OnGamePaused(GamePausedMessage msg)
		{
			// Flushing on pause pushes queued commands out right away instead of waiting for the
			// timer.
			_lazyBatch.Execute();
			_lazyBatchTimer = 0f;
		}

        protected override void DeInitializeSelf()
        {
			// Unhooks the same handlers that InitializeSelf added, so a deinitialized manager no
			// longer reacts to responses.
			_batchService.executeBatch.OnComplete -= executeBatch_OnComplete;
			_batchService.executeBatch.OnError -= OnError;

			_lazyBatch.DeInitialize();
        }

		private void OnError(WebError error) 
		{
			_bus.Publish(new TerminateGameMessage(this, TerminateError.UncaughtException, error));
		}
		
		private void executeBatch_OnComplete(ExecuteBatchResponse data)
		{
			// ValidateSelf has already published a terminate message for a server exception, so
			// nothing is processed here.
			if (!data.ValidateSelf()) 
			{
				return;
			}
			// Responses for any other batch id are ignored.
			if (data.batch_id == _lazyBatch.Id) 
			{
				ProcessBatchResult(data, _lazyBatch);
			}
		}

		private void ProcessBatchResult(ExecuteBatchResponse eventResult, ExecutionBatch executedBatch)
		{
			int pointer = 0;
			// Result i is matched to ExecutingBatch[i], so the server must answer in the order it
			// was sent. A response with more results than sent entries runs past the end of the
			// list.
			foreach (ExecutionBatchResult result in eventResult.batch) 
			{
				List<ExecutionBatchEntry> batchEntries = executedBatch.ExecutingBatch;
				ExecutionBatchEntry entry = batchEntries[pointer];
				if (result.success) 
				{
					entry.Target.ActionDone(result);
				} 
				else 
				{
					entry.Target.ActionFailed(result);
				}
				pointer++;
			}

			// Clearing the executing list lets the next Execute send whatever has queued up
			// meanwhile.
			executedBatch.Reset();
		}
	}
}
