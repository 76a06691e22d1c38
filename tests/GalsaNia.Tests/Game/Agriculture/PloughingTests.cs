/*
 * Finds the park's unploughed plots (ground type None), taps each one to plough it, and plants a
 * seed at 12,26 on one of the new fields. It then checks the plots' types, the energy spent, the
 * single plant, and the ground commands the server got, in plot order.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Grounds;
using GalsaNia.Quatatia.Modules.Grounds.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Tests.Game.ContextMenus;
using Xunit;

namespace GalsaNia.Tests.Game.Agriculture
{
    /// <summary>
    /// The park's two plots (the stand-in's grounds, turned into fields with no tool for 1 energy
    /// and 1 XP each): a tap ploughs each, and a seed is planted on one of the new fields.
    /// </summary>
    [Collection("UnityHost")]
    public class PloughingTests : GameRun
    {
        [Fact]
        public void Two_tapped_plots_become_fields_and_one_is_planted()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            // ToList fixes the plots found now; a lazy query would drop them once ploughing
            // changes their type, and the later checks would then see nothing.
            var plots = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager
                .GetEntitiesOfType(GameEntityTypeStone.GROUNDS).Select(g => g.GetModule<GroundDataProvider>())
                .Where(p => p.CurrentType == GroundType.None).ToList();
            float energy = ServiceLocator.Instance.GetService<IEnergyManager>().EnergyData.CurrentEnergy;

            foreach (var plot in plots)
            {
                Tap.On(plot.Owner);
            }
            CarrotField.Plant(12, 26);

            Assert.Equal(new[] { GroundType.Field, GroundType.Field }, plots.Select(p => p.CurrentType));
            // Two energy are spent, one for each plot ploughed.
            Assert.Equal(energy - 2, ServiceLocator.Instance.GetService<IEnergyManager>().EnergyData.CurrentEnergy);
            Assert.Single(CarrotField.Fields);
            // Commands reach the server after the game's own steps, so the test waits for
            // createPlant before reading them.
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "createPlant"), 60, 1f));
            Assert.Equal(plots.Select(p => p.Id.ToString()), _host.Server.ExecutedCommands
                .Where(c => (string)c["command_name"] == "changeGroundType").Select(c => (string)c["ground_id"]));
        }
    }
}
