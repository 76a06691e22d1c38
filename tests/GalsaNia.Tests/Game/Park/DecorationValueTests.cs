using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Decoration;
using GalsaNia.Quatatia.Modules.Decoration.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Tests.Game.Inventory;
using UnityEngine;
using Xunit;

namespace GalsaNia.Tests.Game.Park
{
    /// <summary>
    /// The park's decoration value (its 4 benches 2 each, its lantern 1) and the inhabitants it
    /// brings: the first dwarf comes at 10.
    /// </summary>
    [Collection("UnityHost")]
    public class DecorationValueTests : GameRun
    {
        [Fact]
        public void A_placed_bench_raises_the_decoration_value_and_brings_the_first_inhabitant()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            Assert.Equal(9f, ServiceLocator.Instance.GetService<IDecorationManager>().CurrentDecoValue);

            var slot = Object.FindObjectsOfType<InventorySlotViewModel>().First(s => s.Slot == ServiceLocator.Instance.GetService<IInventoryManager>().GetSlotForProduct("bench"));
            Drag.ToPark(slot, PlacingTests.Point(24, 22));

            Assert.True(RunUntil(() => Of<DecorationValueChangedMessage>().Any(m => m.NewValue == 11f), 600, 0.05f));
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "changeInhabitantsAmount")));
            Assert.Contains(ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS),
                v => v.GetModule<VillagerDataProvider>().Data.TemplateId == "char_dwarf_1");
        }
    }
}
