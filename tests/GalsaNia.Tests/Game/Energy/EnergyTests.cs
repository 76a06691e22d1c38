using System;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Energy.Notifications;
using GalsaNia.Quatatia.Modules.Inventory;
using Xunit;

namespace GalsaNia.Tests.Game.Energy
{
    /// <summary>
    /// The player's energy (10 of 20 at the start, 0.2 gained a minute away): refilled by food and
    /// by the park simulation for the time the player was away.
    /// </summary>
    [Collection("UnityHost")]
    public class EnergyTests : GameRun
    {
        /// <summary>
        /// Under 50 seconds away gives nothing, up to two minutes one minute's worth, beyond that
        /// the minutes away.
        /// </summary>
        [Theory]
        [InlineData(20, 10)]
        [InlineData(90, 10.2)]
        [InlineData(1500, 15)]
        public void The_time_away_refills_energy(int secondsAway, double energy)
        {
            Start(10f, secondsAway);

            Assert.Equal(energy, Energy.CurrentEnergy, 1);
        }

        /// <summary>
        /// Of two apples tapped in the inventory bar, the first is eaten through the popup with its
        /// pager set to one, the second, the last, at its tap; each gives 5.
        /// </summary>
        [Fact]
        public void Two_apples_are_eaten_one_after_the_other()
        {
            _host.Server.Data["users"]["accounts"][0]["profile"].SelectToken("inventory.slots[?(@.item.product_id == 'apple')].item")["count"] = 2;
            Start(0f, 0);
            var apple = InventoryWidget.Instance.GetComponentsInChildren<InventorySlotViewModel>().Single(s => s.Slot.Item != null && s.Slot.Item.ProductId == "apple");

            WindowViews.Click(apple, "Button");
            Assert.True(RunUntil(() =>
            {
                Popups.CloseNews();
                return Popups.Shown is EatFoodNotification;
            }, 600, 0.1f));
            Popups.Click("AmountPager/Decrease");
            Popups.Click("Eat");
            Assert.True(RunUntil(() => Energy.CurrentEnergy == 5f, 600, 0.05f));
            WindowViews.Click(apple, "Button");

            Assert.True(RunUntil(() => Energy.CurrentEnergy == 10f, 600, 0.05f));
            Assert.Null(apple.Slot.Item);
        }

        private static IEnergy Energy
        {
            get { return ServiceLocator.Instance.GetService<IEnergyManager>().EnergyData; }
        }

        /// <summary>
        /// The first account's energy and its park's last simulation, then the game up to its first
        /// simulation, which the server gets once the client has counted the time away.
        /// </summary>
        private void Start(float energy, int secondsAway)
        {
            _host.Server.Data["users"]["accounts"][0]["profile"]["energy"]["current_energy"] = energy;
            _host.Server.Data["parks"]["5a0000000000000000000001"]["last_sim_update"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - secondsAway;
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
        }
    }
}
