using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Trader.Scripts;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Modules.Villagers;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaNia.Tests.Game.Villagers
{
    /// <summary>
    /// A villager of the park whose trader profession a trigger's action unlocks, and the job that
    /// profession gives it in the villager's context menu.
    /// </summary>
    [Collection("UnityHost")]
    public class VillagersTests : GameRun
    {
        [Fact]
        public void An_unlocked_profession_adds_its_job_to_the_villagers_context_menu()
        {
            var villager = Start();
            Assert.Empty(Buttons(villager));

            new UnlockVillagerProfessionAction { VillagerId = "char_trader", Profession = VillagerProfession.Trader }
                .Execute(new Dictionary<GlobalActionParam, object>());

            Assert.Contains(VillagerProfession.Trader, villager.GetModule<VillagerDataProvider>().Data.UnlockedProfessions);
            Buttons(villager).Single().ClickDelegate(null);
            Assert.Equal(typeof(TraderWindow), Of<Navigate>().Single().ScreenType);
        }

        /// <summary>Starts the game with the data's villagers in the park and returns the trader's entity.</summary>
        private GameEntity Start()
        {
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            return ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS)
                .Single(v => v.GetModule<VillagerDataProvider>().Data.TemplateId == "char_trader");
        }

        private static IEnumerable<ContextMenuButtonConfig> Buttons(GameEntity villager)
        {
            return villager.GetModules<VillagerProfessionModule>().SelectMany(m => m.GetButtonConfig()).ToList();
        }
    }
}
