/*
 * Reply to an executeBatch call: the per-entry results, the id of the batch they belong to, and an
 * optional server exception.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalsaNia.Quatatia.Modules.Error;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Core.WebServices;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Core.Messages;
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
	public class ExecuteBatchResponse
	{
        public ExecuteBatchResponse()
		{
			
		}
		
		public List<ExecutionBatchResult> batch { get; set;}
		
		public string batch_id { get; set; }
		
		public BatchException exception { get;set; }

		/// <summary>
		/// A set exception makes this return false and publish a TerminateGameMessage. Code 1 maps
		/// to Maintenance. Any other code maps to UncaughtException carrying the message, and is
		/// also logged as an error.
		/// </summary>
		public bool ValidateSelf()
		{
			if (exception != null)
			{
				if (exception.Code == 1) {
					ServiceLocator.Instance.GetService<IMessageBus>().Publish (new TerminateGameMessage(this, TerminateError.Maintenance));
				} else {
					ServiceLocator.Instance.GetService<IMessageBus>().Publish(new TerminateGameMessage(this, TerminateError.UncaughtException,new WebError() {message = exception.Message}));
					Logger.Log("[Batch]Exception occured: " + exception, LogLevel.ERROR);
				}
				return false;
			}
			return true;
		}
			


	}
}
