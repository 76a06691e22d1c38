/*
 * Server-bound command for one fishing attempt at a fishing spot. On a catch, ExecuteCommand drops
 * the product at the player's cell, records stats, may grant XP and publishes UI and
 * FishingDoneMessage notices. On a miss, it picks a random catchable from the spot to report and
 * count down. Either way it reduces that entry in the spot's local catchable list and starts the
 * cooldown when the list runs empty. The server answer later replaces the list in ActionDone,
 * while a failed call clears the cooldown in ActionFailed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Service;
using static GalsaNia.Core.WebServices.RemoteServices;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using Newtonsoft.Json;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Fishing.Commands
{
    /// <summary>
    /// Drops the caught fish, if any, and reduces the remaining catchables of the fishing spot.
    /// </summary>
    public class CatchFishCommand : AbstractDropProductsCommand
    {
        private FishingSpotDataProvider _dataProvider;
        /// <summary>
        /// Null means the attempt failed; this choice drives both branches of ExecuteCommand and
        /// the catched_fish flag sent to the server.
        /// </summary>
        private ICatchableTemplate _catchableTemplate;
        private System.Random _rand;

        /// <summary>
        /// Set in ExecuteCommand and then used to pick the catchable entry to reduce and to fill
        /// product_id in the transfer data, so ExecuteCommand has to run before AddTransferData.
        /// </summary>
        private MongoId _productId;

        private Inventory.IInventorySlot _usedToolSlot;

        public CatchFishCommand(FishingSpotDataProvider dataProvider, ICatchableTemplate catchable, Inventory.IInventorySlot usedToolSlot)
            : base()
        {
            this._dataProvider = dataProvider;
            this._catchableTemplate = catchable;
            this._rand = new System.Random();
            this._usedToolSlot = usedToolSlot;
        }

        protected override void ExecuteCommand()
        {
            if (_catchableTemplate != null)
            {
                DropFixedProduct((string)_catchableTemplate.ProductTemplate.Id, 1,
                                 PlayerModule.Instance.Owner.Spatial.Cell.X,
                                 PlayerModule.Instance.Owner.Spatial.Cell.Y,
                                 PlayerModule.Instance.Owner.Spatial.Cell.Z);
                _productId = _catchableTemplate.ProductTemplate.Id;
                // Stat keys are built from the product id, and separately from the lower-cased
                // rarity name followed by _fish_caught.
                _statistics.IncrementStat((string)_productId + "_fish_catched", 1);
                _statistics.IncrementStat(_catchableTemplate.rarity.ToString().ToLower() + "_fish_caught", 1);

                if (_catchableTemplate.xp_gain > 0)
                {
                    ServiceLocator.Instance.GetService<User.Level.IUserLevelProvider>()
                                           .GrantXp(_catchableTemplate.xp_gain, _dataProvider.Owner.Spatial.Cell.ToWorldPos(), true);
                }

                _messageBus.Publish(new GalsaNia.Scripts.UI.ShowFadingTextMessage(this, GalsaNia.Quatatia.Services.Loca.Get("fishing_succcess_fading_text", "name", ProductUtils.GetTranslation((string)_productId)), 1.5f, 0.5f));
                _messageBus.Publish(new Messages.FishingDoneMessage(this, _catchableTemplate, true));
            }
            else
            {
                // On a miss, a random entry from the spot's list decides which product is reported
                // and counted down. Random.Next(0, Count) gives an index from 0 to Count - 1, so
                // the spot is expected to hold at least one catchable here.
                VOCatchable realCatchable = _dataProvider.Data.Catchables[this._rand.Next(0, _dataProvider.Data.Catchables.Count)];
                _productId = realCatchable.ProductId;
                
                _messageBus.Publish(new GalsaNia.Scripts.UI.ShowFadingTextMessage(this, GalsaNia.Quatatia.Services.Loca.Get("fishing_failed_fading_text"), 1.5f, 0.5f));
                ICatchableTemplate realtemplate = ((GalsaNia.Quatatia.ValueObjects.ExtensionData.IExtensionDataProvider)_productManager.GetTemplate((string)_productId)).GetExtensionData<ICatchableTemplate>();
                _messageBus.Publish(new Messages.FishingDoneMessage(this, realtemplate, false));
            }

            //reduce amount
            VOCatchable tobeRemoved = _dataProvider.Data.Catchables.FirstOrDefault(each => each.ProductId == (string)_productId);
            if (tobeRemoved.Amount <= 1)
            {
                _dataProvider.Data.Catchables.Remove(tobeRemoved);
            }
            else
            {
                tobeRemoved.Amount--;
            }

            // Once no catchables remain, the cooldown ends at now plus the template's cooldown,
            // and RefreshState switches the spot to its inactive look and hides the pin.
            if (_dataProvider.Data.Catchables.Count <= 0)
            {
                //Start cooldown
                _dataProvider.Data.CooldownTime = EpochTime.FromDelta(_dataProvider.Template.CooldownTime);
                _dataProvider.RefreshState();
            }
        }

        public override void ActionDone(WebServices.DataTransfer.ExecutionBatchResult result)
        {
            base.ActionDone(result);
            CatchFishCommandResponse response = new CatchFishCommandResponse();
            // The server's catchable list replaces the local one only when it is present and not
            // empty; otherwise the locally reduced list stays.
            Converter.PopulateObject(response, result.data.ToString(Formatting.None), false);
            if (response.Catchables != null && response.Catchables.Count > 0)
            {
                _dataProvider.Data.Catchables = response.Catchables;
            }
        }

        public override void ActionFailed(WebServices.DataTransfer.ExecutionBatchResult result)
        {
            base.ActionFailed(result);
            // Setting the cooldown to now makes the remaining time zero, so RefreshState puts the
            // spot back to active after a rejected attempt.
            _dataProvider.Data.CooldownTime = EpochTime.NOW();
            _dataProvider.RefreshState();
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);

            // The payload names the spot's template and data ids, the reported product, the
            // inventory slot of the tool used and whether a fish was caught.
            data.Add("prototype_id", _dataProvider.Template.Id);
            data.Add("fishing_spot_id", _dataProvider.Data.Id);
            data.Add("product_id", _productId);
            data.Add("used_tool", _usedToolSlot.Id);
            data.Add("catched_fish", _catchableTemplate == null ? false : true);
        }

        public override string CommandName
        {
            get
            {
                return "catchFish";
            }
        }
    }

    public class CatchFishCommandResponse
    {
        [JsonProperty(PropertyName = "catchables")]
        public System.Collections.Generic.List<VOCatchable> Catchables { get; set; }
    }
}
