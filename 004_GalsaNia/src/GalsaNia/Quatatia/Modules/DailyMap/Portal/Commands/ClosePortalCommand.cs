/*
 * Closes the daily map portal on the server and shows the result popup. ExecuteCommand pauses the
 * park simulation, closes the portal locally and opens the popup with a new result data object.
 * ActionDone gives that object the server's xp data, publishes the full result and resumes the
 * simulation. ClosePortalResult and its nested types are the shapes the server response is read
 * into.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using static GalsaNia.Core.WebServices.RemoteServices;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.DailyMap.Portal.Messages;
using GalsaNia.Quatatia.Modules.DailyMap.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.DailyMap.Portal.Commands
{
    public class ClosePortalCommand : AbstractCommand
    {
        private IDailyMapManager _dailyMapManager;
        private DailyMapResultData _data;
        /// <summary>
        /// Paused in ExecuteCommand and resumed on success or failure.
        /// </summary>
        private ParkSimulator _parkSimulator;

        public ClosePortalCommand(IDailyMapManager dailyMapManager)
        {
            _dailyMapManager = dailyMapManager;
            _parkSimulator = ServiceLocator.Instance.GetService<ParkSimulator>();

            _batchType = BatchType.Instant;
        }

        public override string CommandName
        {
            get { return "closePortal"; }
        }

        /// <summary>
        /// The simulation is paused until the server result arrives, and ActionDone resumes it.
        /// ActionFailed also resumes it.
        /// </summary>
        protected override void ExecuteCommand()
        {
            _parkSimulator.SimTickPaused = true;
            _dailyMapManager.ClosePortal();
            // _data is created here and filled only in ActionDone, so ActionDone relies on
            // ExecuteCommand having run first.
            _data = new DailyMapResultData();

            _messageBus.Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(DailyMapResultNotification), new NotificationButton[0], _data)));
        }

        public override void ActionDone(ExecutionBatchResult result)
        {
            base.ActionDone(result);

            var resultObj = new ClosePortalResult();
            // A fresh ClosePortalResult is filled from the response text. Its xp part goes into
            // the popup data, and the whole result goes out on the bus.
            Converter.PopulateObject(resultObj, result.data.ToString());
            _data.Result = resultObj.XpData;

            _messageBus.Publish(new ClosePortalResultReceivedMessage(this, resultObj));

            _parkSimulator.SimTickPaused = false;
        }

        public override void ActionFailed(ExecutionBatchResult result)
        {
            base.ActionFailed(result);

            _parkSimulator.SimTickPaused = false;
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
        }
    }
}

namespace GalsaNia.Quatatia.Modules.DailyMap.Portal.Commands
{
    public class ClosePortalResult
    {
        /// <summary>
        /// Maps the server's snake_case keys; RestoredItems reaches listeners only through the
        /// published message.
        /// </summary>
        [JsonProperty("xp_data")]
        public DailyMapXpData XpData
        {
            get; set;
        }

        [JsonProperty("restored_items")]
        public RestoredItem[] RestoredItems
        {
            get; set;
        }
    }

    public class DailyMapXpData
    {
        /// <summary>
        /// Progress and Xp have no JsonProperty, so they are matched by the serializer's default
        /// name rule.
        /// </summary>
        public int Progress
        {
            get; set;
        }

        public int Xp
        {
            get; set;
        }

        [JsonProperty("bonus_xp")]
        public int BonusXp
        {
            get; set;
        }
    }

    public class RestoredItem
    {
        [JsonProperty("product_id")]
        public string ProductId
        {
            get; set;
        }

        [JsonProperty("loot_table_id")]
        public string LootTableId
        {
            get; set;
        }

        public int Amount
        {
            get; set;
        }
    }
}
