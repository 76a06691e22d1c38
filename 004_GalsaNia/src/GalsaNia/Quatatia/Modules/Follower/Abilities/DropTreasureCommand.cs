/*
 * Command a follower runs when its treasure hunt ends. It rolls loot from the loot table stored in
 * the follower's treasure data, redeems it at the cell of the follower's entity, and restarts the
 * hunt timer from the ability's Cooldown. The follower's instance id is added to the data sent
 * with the command.
 */
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Items;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Core.Service;
using System.Linq;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Core.Util;

namespace GalsaNia.Quatatia.Modules.Follower.Abilities
{
    public class DropTreasureCommand : AbstractDropProductsCommand
    {
        private ILootManager _lootManager;
        private FollowerDataProvider _dataProvider;
        private List<VOLoot> _loot;

        public DropTreasureCommand(FollowerDataProvider dataProvider)
        {
            _dataProvider = dataProvider;
            _lootManager = ServiceLocator.Instance.GetService<ILootManager>();
            _loot = new List<VOLoot>();
        }

        public override string CommandName
        {
            get { return "dropTreasure"; }
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            data.Add("follower_instance_id", _dataProvider.Id);
        }

        protected override void ExecuteCommand()
        {
            DropRandomLoot(100.0f, _dataProvider.Data.TreasureData.LootTableId);
            RedeemLoot(_dataProvider.Owner.Spatial.Cell.X, _dataProvider.Owner.Spatial.Cell.Y, _dataProvider.Owner.Spatial.Cell.Z);

            // First throws InvalidOperationException when the template has no TreasureHuntAbility.
            // The timer is reset only after the loot is redeemed, so TreasureHuntBehaviour starts
            // no new hunt until GetRemainingSeconds() of the new time reaches zero.
            TreasureHuntAbility treasureHuntAbility = _dataProvider.Template.Abilities.First(a => a is TreasureHuntAbility) as TreasureHuntAbility;
            _dataProvider.Data.TreasureData.CompletionTime = Helper.EpochTime.FromDelta(treasureHuntAbility.Cooldown);
        }
    }
}
