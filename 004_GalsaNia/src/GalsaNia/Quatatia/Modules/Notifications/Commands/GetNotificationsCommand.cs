/*
 * Requests the player's notifications from the backend under the command name "getNotifications",
 * sending no parameters. All the work happens in ActionDone: the response data is serialised to
 * compact JSON, read into a GetNotificationsResponse list, and published as a
 * NotificationsReceivedMessage for BackendNotificationManager.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Notifications.DataTransfer;
using GalsaNia.Core.WebServices;

namespace GalsaNia.Quatatia.Modules.Notifications.Commands
{
    public class GetNotificationsCommand : AbstractCommand
    {
        public override string CommandName
        {
            get { return "getNotifications"; }
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            //no params
        }

        protected override void ExecuteCommand()
        {

        }

        public override void ActionDone(ExecutionBatchResult result)
        {
            base.ActionDone(result);

            // A result with null data publishes no message.
            if(result.data != null)
            {
                GetNotificationsResponse response = new GetNotificationsResponse();
                GalsaNia.Core.WebServices.RemoteServices.Converter.PopulateObject(response, result.data.ToString(Formatting.None, new JsonConverter[0]), false);

                _messageBus.Publish(new NotificationsReceivedMessage(this, response));
            }
        }
    }
}
