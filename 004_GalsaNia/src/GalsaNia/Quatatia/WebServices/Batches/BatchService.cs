/*
 * Client for the "commands" service. executeBatch wraps the "executeBatch" call and parses its
 * reply as ExecuteBatchResponse. ExecuteBatch builds a message from the batch payload and batch id
 * and queues it with RemoteServices. The reply comes back through executeBatch's OnComplete and
 * OnError events, which BatchManager subscribes to, not through a return value.
 */
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using GalsaNia.Quatatia.Modules.Agriculture.Park;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.Buildings;
using GalsaNia.Quatatia.Modules.Enclosures;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Payment.SpecialOffers;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Villagers;
using GalsaNia.Quatatia.Modules.Enemies.Park;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.Modules.Containers;
using GalsaNia.Quatatia.Modules.Enemies;
using GalsaNia.Quatatia.Park.MaterialSupplier;
using GalsaNia.Quatatia.Modules.Barricades;
using GalsaNia.Quatatia.Modules.Decoration;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.Modules.Portals;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles;

namespace GalsaNia.Quatatia.WebServices.Batches
{
	// ** Service **
	public class BatchService : BaseService, IBatchService
	{
		public BatchService(IRemoteServices remoting) : base (remoting, "commands")
		{
			executeBatch = new UpJsonCall<ExecuteBatchResponse>(this, "executeBatch");
		}
		
		/// <summary>
		/// Exposed so that listeners can attach to the call's completion and error events.
		/// </summary>
		public UpJsonCall<ExecuteBatchResponse> executeBatch 	{ get; private set; }
		
		public void ExecuteBatch(List<Dictionary<string, object>> batchData, string batchId)
		{
			var message = RemoteServices.CreateMessage();
			// The payload list and the batch id are both packed into the message. The id is what
			// lets BatchManager match the reply to its batch.
			executeBatch.PrepareMessage(message,batchData, batchId);
			RemoteServices.QueueMessage(executeBatch, message);
		}




	}
}
