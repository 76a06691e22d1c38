/*
 * Client wrapper for the remote "park" service. Each public method asks RemoteServices for a new
 * message, lets the matching UpJsonCall fill it with the method name and the arguments as JSON-RPC
 * params, and queues it. Nothing is returned; responses come back through the UpJsonCall
 * instances, which are created once in the constructor and exposed as public fields.
 */
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.WebServices
{
    public class ParkService : BaseService
    {
        public UpJsonCall<GetCompleteParkOfUserResponse> getCompleteParkOfUser;
        public UpJsonCall<GetGamePrototypesResponse> getGamePrototypes;

        public ParkService(IRemoteServices remoting) : base(remoting, "park")
        {
            getCompleteParkOfUser = new UpJsonCall<GetCompleteParkOfUserResponse>(this, "getCompleteParkOfUser");
            getGamePrototypes = new UpJsonCall<GetGamePrototypesResponse>(this, "getGamePrototypes");
        }




        public void GetCompleteParkOfUser(int userId)
        {
            var message = RemoteServices.CreateMessage();
            getCompleteParkOfUser.PrepareMessage(message, userId);
            RemoteServices.QueueMessage(getCompleteParkOfUser, message);
        }

        /// <summary>
        /// A null checkSum is still sent, as a single null entry in params.
        /// </summary>
        public void GetGamePrototypes(string checkSum = null)
        {
            var message = RemoteServices.CreateMessage();
            getGamePrototypes.PrepareMessage(message, checkSum);
            RemoteServices.QueueMessage(getGamePrototypes, message);
        }
	}
}
