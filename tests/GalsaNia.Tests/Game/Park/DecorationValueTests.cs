using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Decoration;
using GalsaNia.Quatatia.Modules.Decoration.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Tests.Game.Inventory;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaNia.Tests.Game.Park
{
    /// <summary>
    /// The park's decoration value (a bench 2, a lantern 1) and the inhabitants it brings: the
    /// first dwarf comes at 10.
    /// </summary>
    [Collection("UnityHost")]
    public class DecorationValueTests : GameRun
    {
        [Fact]
        public void A_placed_bench_raises_the_decoration_value_and_brings_the_first_inhabitant()
        {
            var decorations = (JArray)_host.Server.Data["parks"]["5a0000000000000000000001"]["decoration"];
            for (int i = 0; i < 3; i++)
            {
                decorations.Add(new JObject { ["_id"] = "5a000000000000000000021" + i, ["decoration_id"] = "deco_bench", ["cell_x"] = 26, ["cell_y"] = 16 + 2 * i, ["cell_z"] = 0, ["scale"] = 1, ["rotation"] = 0, ["patterns"] = new JArray() });
            }
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            Assert.Equal(9f, ServiceLocator.Instance.GetService<IDecorationManager>().CurrentDecoValue);

            var construction = ServiceLocator.Instance.GetService<IConstructionManager>();
            construction.ConstructFromInventory(ServiceLocator.Instance.GetService<IInventoryManager>().GetSlotForProduct("bench"), construction.GetPlanForObject("deco_bench"), Cell.GetCell(24, 22));

            Assert.Equal(11f, Of<DecorationValueChangedMessage>().Last().NewValue);
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "changeInhabitantsAmount")));
            Assert.Contains(ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS),
                v => v.GetModule<VillagerDataProvider>().Data.TemplateId == "char_dwarf_1");
        }
    }
}
