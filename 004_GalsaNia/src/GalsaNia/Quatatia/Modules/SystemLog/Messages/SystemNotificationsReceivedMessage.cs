/*
 * Bus message announcing that the log manager's notification page or total has changed.
 */
namespace GalsaNia.Quatatia.Modules.SystemLog.Messages {
    using GalsaNia.Core.Messages;
    using GalsaNia.Quatatia.Modules.SystemLog;

    public class SystemNotificationsReceivedMessage : MessageBase {
        public SystemNotificationsReceivedMessage(object sender) : base (sender) {
            
        }
    }
}
