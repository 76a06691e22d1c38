/*
 * Client wrapper for the remote "util" service. Each public method creates a message, lets the
 * matching UpJsonCall fill it with its arguments as JSON-RPC params, and queues it. Responses come
 * back through the public UpJsonCall fields, which the constructor creates.
 */
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.WebServices
{
	public class UtilService : BaseService
	{
        public UpJsonCall<GetLocalizationResponse> getLocalization;
        public UpJsonCall<GetLocalizationTableResponse> getLocalizationPart;
        public UpJsonCall<int> getLastRecacheDate;

		public UtilService(IRemoteServices remoting) : base(remoting, "util")
        {
            getLocalization = new UpJsonCall<GetLocalizationResponse>(this, "getLocalization");
            getLocalizationPart = new UpJsonCall<GetLocalizationTableResponse>(this, "getLocalizationPart");
            // The result of this call is deserialized as a plain int.
            getLastRecacheDate = new UpJsonCall<int>(this, "getLastRecacheDate");
        }




        public void GetLocalization(string hash)
        {
            var message = RemoteServices.CreateMessage();
            getLocalization.PrepareMessage(message, hash);
            RemoteServices.QueueMessage(getLocalization, message);
        }

        public void GetLocalizationPart(int chunkSize, int nextChunk, string checkSum = null)
        {
            var message = RemoteServices.CreateMessage();
            // Params are sent in the order chunkSize, nextChunk, checkSum, and a null checkSum
            // still takes the third slot.
            getLocalizationPart.PrepareMessage(message, chunkSize, nextChunk, checkSum);
            RemoteServices.QueueMessage(getLocalizationPart, message);
        }

        public void GetLastRecacheDate()
        {
            var message = RemoteServices.CreateMessage();
            // With no arguments, params is sent as an empty array.
            getLastRecacheDate.PrepareMessage(message);
            RemoteServices.QueueMessage(getLastRecacheDate, message);
        }
	}
}
