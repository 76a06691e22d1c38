/*
 * Asks the server for the daily map as an instant command and passes the deserialized park
 * response to the handler it was given. A loading start event goes out when the command runs, and
 * a loading progress event when the result arrives.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using static GalsaNia.Core.WebServices.RemoteServices;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Loading;
using GalsaNia.Quatatia.Modules.Loading.Scripts;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.Modules.DailyMap
{
    public class GetDailyMapCommand : AbstractCommand
    {
        public delegate void GetDailyMapDelegate(GetCompleteParkOfUserResponse response);

        GetDailyMapDelegate _handler;

        public GetDailyMapCommand(GetDailyMapDelegate handler)
        {
            _batchType = BatchType.Instant;
            _handler = handler;
        }

        public override string CommandName { get { return "getDailyPark"; } }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
        }

        protected override void ExecuteCommand()
        {
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new LoadingStartEvent(this, LoadingType.DailyMapLoad, 1f));
        }

        public override void ActionDone(ExecutionBatchResult result)
        {
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new LoadingProgressEvent(this, LoadingType.DailyMapLoad, 1f, 0.0f, string.Empty));

            base.ActionDone(result);

            // The handler runs before the statistic update. daily_maps_entered grows only for a
            // newly generated park, and DailyMapManager.ClosePortal reads it for its cooldown.
            var parkResponse = Converter.DeserializeObject<GetCompleteParkOfUserResponse>(result.data.ToString());
            _handler(parkResponse);

            if (parkResponse.park.IsNew)
            {
                _statistics.IncrementStat("daily_maps_entered", 1);
            }
        }
    }
}
