using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Core.Util;

namespace GalsaNia.Quatatia.Modules.Commands {
	
	/// <summary>
	/// Base class for all concrete commands
	/// </summary>
	public abstract class AbstractCommand : ICommand, IExecutionBatchTarget {
		/// <summary>
		/// Services are shared by all commands and looked up once, by whichever command is
		/// constructed first.
		/// </summary>
		protected static IBatchManager _batchManager;
		protected static IMessageBus _messageBus;
		protected static IProductManager _productManager;
		protected static ICoroutineStarter _coroutineStarter;
        protected static IInstanceManager _instanceManager;
        protected static IStatistics _statistics;

		/// <summary>
		/// The type of the batch getting used
		/// </summary>
		public enum BatchType {
			Instant = 0,
			Lazy = 1,
		}

		/// <summary>
		/// Commands start lazy; subclasses switch _batchType to Instant to have the batch sent at
		/// once.
		/// </summary>
		public AbstractCommand() {
			if (_batchManager == null) {
				_batchManager = ServiceLocator.Instance.GetService<IBatchManager>();
			}
			if (_messageBus == null) {
				_messageBus = ServiceLocator.Instance.GetService<IMessageBus>();
			}
            if (_instanceManager == null) {
                _instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
            }
            if (_productManager == null) {
                _productManager = ServiceLocator.Instance.GetService<IProductManager>();
            }
            if (_coroutineStarter == null) {
				_coroutineStarter = ServiceLocator.Instance.GetService<ICoroutineStarter>();
            }
            if (_statistics == null) {
                _statistics = ServiceLocator.Instance.GetService<IStatistics>();
            }

            // by default, commands are executed as a lazy
			_batchType = BatchType.Lazy;
			_data = new Dictionary<string, object>();

		}
		protected BatchType _batchType;

		/// <summary>
		/// Name of the command, used by the server to identify it
		/// </summary>
		public abstract string CommandName { get; }

		/// <summary>
		/// Data passed to the server to help execute the command
		/// </summary>
		private Dictionary<string, object> _data;
		public Dictionary<string, object> TransferData { get { return _data; } }

		private bool _validated;

		/// <summary>
		/// Executes the command
		/// </summary>
		public void Execute() {
			// First call runs validation, which calls back into Execute through
			// ExecutionValidated; the second pass does the real work.
			if (_validated == false) {
				ValidateExecution();
			} else {

				// The entry holds a reference to _data, which is only filled below; that works
				// only as long as the batch is sent after Execute returns.
				AddCommandToBatch();

				ExecuteCommand();
				// Execute possible animations after command execution, because execution can also affect animation
				_coroutineStarter.StartCoroutine(PlayExecutionEffects());

				// Dictionary.Add throws on a duplicate key, so running a validated command twice
				// throws here.
				_data.Add("command_name", CommandName);
                if (_instanceManager.Current.ParkManager.ParkData != null) {
                    _data.Add("park_id", _instanceManager.Current.ParkManager.ParkData.Id);
                }

				AddTransferData(_data);

				if (CommandCallback != null) {
					CommandCallback(this);
				}

				if (_batchType == BatchType.Instant) {
					// An instant command flushes the whole lazy batch, including every command
					// queued before it.
					_batchManager.LazyBatch.Execute();
				}

			}
		}

		/// <summary>
		/// Actions that are applied immediately after executing the command, without waiting for the result
		/// of the command execution
		/// </summary>
		protected abstract void ExecuteCommand();

		/// <summary>
		/// Custom action to prepare data for the command execution
		/// </summary>
		protected abstract void AddTransferData(Dictionary<string, object> data);


		/// <summary>
		/// The action to perform when all preconditions for command execution are fullfilled. Subclasses must
		/// call this method when they are ready to perform the command
		/// </summary>
		protected virtual void ValidateExecution() {
			ExecutionValidated();
		}


		/// <summary>
		/// Called by subclasses to perform the command because all conditions are fullfilled
		/// </summary>
		protected void ExecutionValidated() {
			// Set before re-entering Execute, otherwise validation would loop forever.
			_validated = true;
			Execute();
		}

		protected virtual void AddCommandToBatch() {
			ExecutionBatchEntry batchEntry = new ExecutionBatchEntry();
			batchEntry.Target = this;
			batchEntry.Data = TransferData;
			_batchManager.LazyBatch.AddBatchAction(batchEntry);
		}

		/// <summary>
		/// Plays possible animations after the execution of the command.
		/// </summary>
		protected virtual IEnumerator PlayExecutionEffects() {
			yield break;
		}

		/// <summary>
		/// Each command can have an target object
		/// </summary>
		/// <returns>The entity.</returns>
		public GameEntity GetEntity() {
			return null;
		}

		/// <summary>
		/// The server confirmed that the action performed successfull
		/// </summary>
		/// <param name="result">the batch result containing the transaction code and result information</param>
		public virtual void ActionDone(GalsaNia.Quatatia.WebServices.DataTransfer.ExecutionBatchResult result) {
		}

		public virtual void ActionFailed(ExecutionBatchResult result) {
			GalsaNia.Core.Utils.Logger.Log("[Commands]Command '" + CommandName + "' failed", LogLevel.WARNING);
		}

        /// <summary>
        /// Called every time this command is executed
        /// </summary>
        public Action<AbstractCommand> CommandCallback;
	
	}
}
