/*
 * Remote service wrapper for the "user" endpoint that queues requests for system notifications.
 * Responses are delivered through the getSystemNotifications call's OnComplete event.
 */
namespace GalsaNia.Quatatia.Modules.SystemLog
{
    using GalsaNia.Core.WebServices;
    using GalsaNia.Quatatia.Modules.SystemLog.DataTransfer;
    using GalsaNia.Quatatia.WebServices;

    public class SystemLogService : BaseService
    {
        /// <summary>
        /// Subscribers to this call's OnComplete receive each parsed response.
        /// </summary>
        public UpJsonCall<GetSystemNotificationsResponse> getSystemNotifications;

        public SystemLogService(IRemoteServices remoting) : base(remoting, "user")
        {
            getSystemNotifications = new UpJsonCall<GetSystemNotificationsResponse>(this, "getSystemNotifications");
        }

        /// <summary>
        /// Builds a message with count, offset and filter and queues it. Nothing is returned,
        /// because the answer arrives later through the call.
        /// </summary>
        public void GetSystemNotifications(int count, int offset, string[] filter)
        {
            WebMessage msg = RemoteServices.CreateMessage();
            getSystemNotifications.PrepareMessage(msg, count, offset, filter);
            RemoteServices.QueueMessage(getSystemNotifications, msg);
        }        
    }
}
