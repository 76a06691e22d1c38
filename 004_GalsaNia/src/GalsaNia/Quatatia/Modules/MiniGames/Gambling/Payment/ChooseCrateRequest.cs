/*
 * Server payment request for picking a crate in the gamble, sent as "chooseCrate" with a quantity
 * of 1 and the target cell's coordinates. When price validation succeeds, the module is told a
 * chest was chosen. When the server answers, the module's game is completed, and the returned
 * reward and gamble timing data are parsed and handed on.
 */
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.MiniGames.Gambling.Payment
{
    public class ChooseCrateRequest : BasePaymentRequest<ChooseCrateRequest>
    {
        private GambleModule _gamble;
        public ChooseCrateRequest(IBasePrice price, GambleModule module) : base(price, 1)
        {
            _gamble = module;
        }

        public override void ActionFailed(ExecutionBatchResult result)
        {
            base.ActionFailed(result);
        }

        /// <summary>
        /// Rewards
        /// </summary>
        /// <param name="result"></param>
        public override void ActionDone(ExecutionBatchResult result)
        {
            // CompleteGame runs before the reward is parsed, and CurrentReward is assigned last,
            // after GambleManager already has the new gamble data.
            base.ActionDone(result);
            _gamble.CompleteGame();
            var deserializer = new JsonDotNetConverter();

            // Each JSON subtree is turned back into text and then deserialized into its typed
            // object.
            JToken rewardsData = result.data["rewards"];
            GambleReward reward = deserializer.DeserializeObject<GambleReward>(rewardsData.ToString());

			JToken gambleData = result.data["gamble_data"];
			VOGambleData gambleInfo = deserializer.DeserializeObject<VOGambleData>(gambleData.ToString());

			ServiceLocator.Instance.GetService<GambleManager>().UpdateGambleData(gambleInfo);

            _gamble.CurrentReward = reward;
        }

        protected override void OnValidatePriceSuccess()
        {
            base.OnValidatePriceSuccess();
            _gamble.ChestChosen();
        }

        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();
        }

        /// <summary>
        /// The entry targets this request, carries its TransferData and is queued on the batch
        /// manager's lazy batch.
        /// </summary>
        protected override void AddCommandToBatch()
        {
            var entry = new WebServices.Batches.ExecutionBatchEntry();
            entry.Target = this;
            entry.Data = TransferData;
            _batchManager.LazyBatch.AddBatchAction(entry);
        }

        protected override void AddTransferData(Dictionary<string, object> data) {
            base.AddTransferData(data);
            data.Add ("cell_x", _gamble.TargetCell.X);
            data.Add ("cell_y", _gamble.TargetCell.Y);
            data.Add ("cell_z", _gamble.TargetCell.Z);
        }

        public override string CommandName
        {
            get { return "chooseCrate"; }
        }
    }
}
