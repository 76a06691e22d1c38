using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Fishing;
using GalsaNia.Quatatia.Modules.Fishing.Messages;
using GalsaNia.Quatatia.Modules.Fishing.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Park;
using Xunit;

namespace GalsaNia.Tests.Game.Fishing
{
    /// <summary>
    /// A fishing spot in the player's park and a fishing rod in the inventory. A tap on the spot
    /// walks the player there and casts the rod; the catch popup's pointer then swings over the bar
    /// (its CatchAnimator's clip), and Stop catches the fish whose zone it is on: surely at the
    /// zone's middle, where the fish's icon sits, never on the bar's red gaps.
    /// </summary>
    [Collection("UnityHost")]
    public class FishingTests : GameRun
    {
        [Fact]
        public void A_tapped_spot_is_walked_to_and_a_fish_stopped_at_its_icon_is_caught_and_dropped_at_the_player()
        {
            var spot = Start();

            Fish(spot, true);

            Assert.True(RunUntil(() => Of<FishingDoneMessage>().Any() && PlayerAAC().CurrentStateName == "defaultTwoHanded", 600, 0.05f));
            Assert.True(Of<FishingDoneMessage>().Single().Success);
            var player = GalsaNia.Quatatia.Modules.Player.PlayerModule.Instance.Owner.Spatial.Cell;
            var dropped = ServiceLocator.Instance.GetService<IInstanceManager>().Main.ParkManager.ParkData.ProductsInPark.Single();
            Assert.Equal("fish_trout", dropped.ProductId);
            Assert.Equal(new[] { player.X, player.Y }, new[] { dropped.CellX, dropped.CellY });
            Assert.Equal(1, spot.Data.Catchables.Single().Amount);
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "catchFish")));
            var command = _host.Server.ExecutedCommands.Single(c => (string)c["command_name"] == "catchFish");
            Assert.Equal(new[] { "5a0000000000000000000801", "fish_trout", "True" }, new[] { (string)command["fishing_spot_id"], (string)command["product_id"], (string)command["catched_fish"] });
        }

        /// <summary>A miss (Stop at once, the pointer on the bar's first cell, a gap) still costs the spot a fish; the last of the pond's two sends the spot into its cooldown.</summary>
        [Fact]
        public void A_missed_fish_is_gone_too_and_the_last_one_empties_the_spot()
        {
            var spot = Start();

            Fish(spot, false);
            // The player, still next to the spot, taps its fishing pin, which shows again once the catch popup has closed.
            Assert.True(RunUntil(() => Of<PopupClosedMessage>().Any(p => p.PopupType == typeof(CatchFishNotification)), 600, 0.05f));
            Assert.Equal(new long[] { 1, 0 }, new[] { spot.Data.Catchables.Sum(c => c.Amount), spot.Data.CooldownTime.GetRemainingSeconds() });
            Fish(spot, false, true);

            Assert.True(RunUntil(() => Of<FishingDoneMessage>().Any(), 600, 0.05f));
            Assert.False(Of<FishingDoneMessage>().Single().Success);
            Assert.Empty(ServiceLocator.Instance.GetService<IInstanceManager>().Main.ParkManager.ParkData.ProductsInPark);
            Assert.Equal(0, spot.Data.Catchables.Sum(c => c.Amount));
            Assert.True(spot.Data.CooldownTime.GetRemainingSeconds() > 0);
        }

        private static GalsaNia.Animations.AutoAnimationController PlayerAAC()
        {
            return UnityEngine.Object.FindObjectOfType<GalsaNia.Quatatia.Dude.Dude>().GetComponent<GalsaNia.Animations.AutoAnimationController>();
        }

        /// <summary>Clears the messages so far, taps the spot (or its fishing pin), waits for the catch popup (closing the start's news on the way), presses Start and presses Stop with the pointer on the first fish's icon, or at once.</summary>
        private void Fish(FishingSpotDataProvider spot, bool atFish, bool byPin = false)
        {
            _published.Clear();
            Pin pin = null;
            if (!byPin)
            {
                ContextMenus.Tap.On(spot.Owner);
            }
            else
            {
                Assert.True(RunUntil(() => (pin = UnityEngine.Object.FindObjectsOfType<Pin>().FirstOrDefault(p => p.PinType == "fishing_pin" && p.gameObject.activeInHierarchy)) != null, 600, 0.05f));
                pin.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            }
            Assert.True(RunUntil(() =>
            {
                Popups.CloseNews();
                return Of<PopupOpenedMessage>().Any(p => p.PopupType == typeof(CatchFishNotification));
            }, 600, 0.05f));
            var popup = (CatchFishNotification)Popups.Shown;

            Popups.Click("StartFishingButton");
            if (atFish)
            {
                float icon = popup.ProductImageContainer.transform.Cast<UnityEngine.Transform>().Min(i => ((UnityEngine.RectTransform)i).anchoredPosition.x);
                Assert.True(RunUntil(() => popup.CatchPointer.rectTransform.anchoredPosition.x == icon, 200, 1f / 32f));
            }
            Popups.Click("StopFishingButton");
        }

        /// <summary>Starts the game with the data's pond of two trouts and the data's rod in the inventory.</summary>
        private FishingSpotDataProvider Start()
        {
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            return ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.FISHING_SPOTS).Single().GetModule<FishingSpotDataProvider>();
        }
    }
}
