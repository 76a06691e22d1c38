/*
 * JSON shapes for the backend's park simulation result and the message that carries it. The result
 * holds decayed products split into main and daily park lists, baby info, gifts, pending payments,
 * an updated trader store and new daily tasks. ParkBackendSimulationMessage wraps a parsed
 * response so it can be published on the message bus.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Trader.DataTransfer;
using Task = GalsaNia.Quatatia.Modules.Tasks.Task;

namespace GalsaNia.Quatatia.Park.Simulation
{
    /// <summary>
    /// Dropped products lost to decay, listed separately for the main park and the daily park.
    /// </summary>
    public class DecayedProducts
    {
        public List<DroppedProduct> Main;
        public List<DroppedProduct> Daily;
    }


    /// <summary>
    /// The response is fixed at construction and exposed read-only to subscribers.
    /// </summary>
    public class ParkBackendSimulationMessage : MessageBase
    {
        public ParkBackendSimulationMessage(object sender, ParkSimulationResponse response) : base(sender)
        {
            Simulation = response;
        }

        public ParkSimulationResponse Simulation { get; private set; }
    }

    public class ParkSimulationResponse
    {
        [JsonProperty("decayed_products_in_park")] public DecayedProducts DecayedProducts;

		[JsonProperty("baby_info")]
        public BabyInfo BabyInfo { get; set; }

		[JsonProperty("gifts_info")]
		public List<string> GiftsInfo { get; set; }

		[JsonProperty("pending_payments")]
		public List<VOUserPayment> Payments { get; set; }

		[JsonProperty("trader_store")]
		public GetTradesAndOffersResponse UpdatedTrader { get; set; }

		[JsonProperty("daily_tasks")]
		public List<Task> NewDailyTasks { get; set; }
    }

    public class BabyInfo
    {
        /// <summary>
        /// Identifies the building whose baby completes at BabyCompletionTime with the given skill
        /// points.
        /// </summary>
        [JsonProperty("building_instance_id")]
        public MongoId BuildingInstanceId { get; set; }

        [JsonProperty("baby_completion_time")]
        public EpochTime BabyCompletionTime { get; set; }

        [JsonProperty("baby_skill_points")]
        public ulong BabySkillPoints { get; set; }
    }
}
