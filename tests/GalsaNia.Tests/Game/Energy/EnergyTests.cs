using System;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agriculture.Park;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Tests.Game.Agriculture;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.MaterialSupplier;
using Xunit;

namespace GalsaNia.Tests.Game.Energy
{
    /// <summary>
    /// The player's energy (10 of 20 at the start, 0.2 gained a minute away): spent on the carrot
    /// field, refilled by the park simulation for the time the player was away.
    /// </summary>
    [Collection("UnityHost")]
    public class EnergyTests : GameRun
    {
        /// <summary>
        /// Under 50 seconds away gives nothing, up to two minutes one minute's worth, beyond that
        /// the minutes away; energy never passes its maximum.
        /// </summary>
        [Theory]
        [InlineData(20, 10)]
        [InlineData(90, 10.2)]
        [InlineData(1500, 15)]
        [InlineData(7200, 20)]
        public void The_time_away_refills_energy_up_to_its_maximum(int secondsAway, double energy)
        {
            Start(10f, secondsAway);

            Assert.Equal(energy, Energy.CurrentEnergy, 1);
        }

        [Fact]
        public void Watering_without_enough_energy_is_refused()
        {
            Start(0f, 0);
            PlantDataProvider field = CarrotField.Plant(21, 22);

            CarrotField.Water(field);

            Assert.Equal(1, field.Data.RequiredWater);
            Assert.Single(Of<EntityHitWithoutEnergyMessage>());
            Assert.Single(Of<DialoguePlayerStartedMessage>());
            Assert.Equal(0f, Energy.CurrentEnergy);
        }

        /// <summary>
        /// At no energy the tapped tree is not chopped; the apple tapped in the inventory bar gives
        /// 5, and the chop of the tree tapped again then takes its 1.
        /// </summary>
        [Fact]
        public void An_apple_gives_energy_which_a_chop_takes_and_without_energy_the_chop_is_refused()
        {
            Start(0f, 0);
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<GalsaNia.Quatatia.Dude.Dude>() != null
                && UnityEngine.Object.FindObjectOfType<GalsaNia.Quatatia.Dude.Dude>().Initialized));

            Tap("supplier_tree");
            Assert.True(RunUntil(() => Of<EntityHitWithoutEnergyMessage>().Any(), 600, 0.05f));
            InventoryWidget.Instance.SlotClicked(ServiceLocator.Instance.GetService<IInventoryManager>().GetSlotForProduct("apple"));
            Assert.True(RunUntil(() => Energy.CurrentEnergy == 5f, 600, 0.05f));
            var tree = Tap("supplier_tree");
            Assert.True(RunUntil(() => tree.QuarriesLeft == 2, 600, 0.05f));

            Assert.Equal(4f, Energy.CurrentEnergy);
        }

        /// <summary>Taps the view of the park's material supplier of that template.</summary>
        private static MaterialSupplierDataProvider Tap(string id)
        {
            var supplier = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.MATERIAL_SUPPLIER)
                .Select(e => e.GetModule<MaterialSupplierDataProvider>()).Single(s => s.Template.Id == id);
            var view = UnityEngine.Object.FindObjectsOfType<GameEntityComponent>().Single(c => c.GameEntity == supplier.Owner);
            view.OnClicked(view.transform.position, UnityEngine.Vector3.up);
            return supplier;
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
