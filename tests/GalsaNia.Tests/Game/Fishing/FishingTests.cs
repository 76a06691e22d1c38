using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Fishing;
using GalsaNia.Quatatia.Modules.Fishing.Commands;
using GalsaNia.Quatatia.Modules.Fishing.Messages;
using GalsaNia.Quatatia.Modules.Fishing.Notifications;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaNia.Tests.Game.Fishing
{
    /// <summary>
    /// A fishing spot in the player's park and a fishing rod in the inventory. Casting the rod and
    /// the catch popup's timing bar play on the rod's prefab and the player's clips; the catch they
    /// end in runs as the popup runs it on a hit or a miss: a CatchFishCommand with the spot, the
    /// fish (none on a miss) and the rod's slot.
    /// </summary>
    [Collection("UnityHost")]
    public class FishingTests : GameRun
    {
        [Fact]
        public void A_caught_fish_drops_at_the_player_and_leaves_the_spot()
        {
            var spot = Start(2);

            Catch(spot, "fish_trout");

            var done = Of<FishingDoneMessage>().Single();
            Assert.True(done.Success);
            var player = GalsaNia.Quatatia.Modules.Player.PlayerModule.Instance.Owner.Spatial.Cell;
            var dropped = ServiceLocator.Instance.GetService<IInstanceManager>().Main.ParkManager.ParkData.ProductsInPark.Single();
            Assert.Equal("fish_trout", dropped.ProductId);
            Assert.Equal(new[] { player.X, player.Y }, new[] { dropped.CellX, dropped.CellY });
            Assert.Equal(1, spot.Data.Catchables.Single().Amount);
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "catchFish")));
            var command = _host.Server.ExecutedCommands.Single(c => (string)c["command_name"] == "catchFish");
            Assert.Equal(new[] { "5a0000000000000000000801", "fish_trout", "True" }, new[] { (string)command["fishing_spot_id"], (string)command["product_id"], (string)command["catched_fish"] });
        }

        /// <summary>A miss still costs the spot a fish; the last one sends the spot into its cooldown.</summary>
        [Theory]
        [InlineData(2, false)]
        [InlineData(1, true)]
        public void A_missed_fish_is_gone_too_and_the_last_one_empties_the_spot(int fish, bool coolsDown)
        {
            var spot = Start(fish);

            Catch(spot, null);

            Assert.False(Of<FishingDoneMessage>().Single().Success);
            Assert.Empty(ServiceLocator.Instance.GetService<IInstanceManager>().Main.ParkManager.ParkData.ProductsInPark);
            Assert.Equal(fish - 1, spot.Data.Catchables.Sum(c => c.Amount));
            Assert.Equal(coolsDown, spot.Data.CooldownTime.GetRemainingSeconds() > 0);
        }

        [Fact]
        public void A_tapped_spot_is_walked_to_the_rod_cast_and_a_fish_is_caught_in_the_catch_popup()
        {
            var spot = Start(2);
            GameEntityComponent view = null;
            Assert.True(RunUntil(() => (view = UnityEngine.Object.FindObjectsOfType<GameEntityComponent>().SingleOrDefault(c => c.GameEntity == spot.Owner)) != null
                && UnityEngine.Object.FindObjectOfType<GalsaNia.Quatatia.Dude.Dude>().Initialized));

            view.OnClicked(view.transform.position, UnityEngine.Vector3.up);

            Assert.True(RunUntil(() => _published.OfType<GalsaNia.Quatatia.Modules.Notifications.Messages.ShowPopupMessage>()
                .Any(p => p.PopupType == typeof(CatchFishNotification)), 600, 0.05f));
            Assert.True(RunUntil(() => Popups.Shown is CatchFishNotification));
            Popups.Click("StartFishingButton");
            Popups.Click("StopFishingButton");

            Assert.Equal(1, spot.Data.Catchables.Single().Amount);
            Assert.True(RunUntil(() => Of<FishingDoneMessage>().Any() && PlayerAAC().CurrentStateName == "defaultTwoHanded", 600, 0.05f));
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "catchFish")));
        }

        private static GalsaNia.Animations.AutoAnimationController PlayerAAC()
        {
            return UnityEngine.Object.FindObjectOfType<GalsaNia.Quatatia.Dude.Dude>().GetComponent<GalsaNia.Animations.AutoAnimationController>();
        }

        /// <summary>Runs the catch as the catch popup does, with the rod the game picks for fishing.</summary>
        private static void Catch(FishingSpotDataProvider spot, string fish)
        {
            var rod = ServiceLocator.Instance.GetService<IToolsManager>().GetSlotForActivityType(FishingModule.FishingActivity);
            var catchable = fish == null ? null : ((IExtensionDataProvider)ServiceLocator.Instance.GetService<IProductManager>().GetTemplate(fish)).GetExtensionData<ICatchableTemplate>();
            new CatchFishCommand(spot, catchable, rod).Execute();
        }

        /// <summary>Starts the game with the data's pond holding the given number of trouts (it holds 2) and the data's rod in the inventory.</summary>
        private FishingSpotDataProvider Start(int trouts)
        {
            _host.Server.Data["parks"]["5a0000000000000000000001"]["fishing_spots"][0]["catchables"][0]["amount"] = trouts;
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            _published.Clear();
            return ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.FISHING_SPOTS).Single().GetModule<FishingSpotDataProvider>();
        }
    }
}
