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
using GalsaNia.Quatatia.Modules.Villagers.Scripts;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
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

        [Fact]
        public void A_tapped_villager_is_walked_to_and_talked_to_in_its_context_menu()
        {
            var villager = Start();
            GameEntityComponent view = null;
            Assert.True(RunUntil(() => (view = Object.FindObjectsOfType<GameEntityComponent>().SingleOrDefault(c => c.GameEntity == villager)) != null
                && Object.FindObjectOfType<GalsaNia.Quatatia.Dude.Dude>() != null && Object.FindObjectOfType<GalsaNia.Quatatia.Dude.Dude>().Initialized));

            view.OnClicked(view.transform.position, Vector3.up);

            Assert.True(RunUntil(() => Of<ShowContextMenuMessage>().Any(), 600, 0.05f));
            Assert.Equal(typeof(VillagerContextMenu), Of<ShowContextMenuMessage>().Single().ContextMenu);
        }

        /// <summary>Starts the game with the trader villager in the park and returns its entity.</summary>
        private GameEntity Start()
        {
            _host.Server.Data["templates"]["park/getGamePrototypes"]["villagers"] = new JArray(new JObject
            {
                ["_id"] = "char_trader", ["professions"] = new JArray("Trader"), ["initial_professions"] = new JArray(), ["may_move"] = false,
            });
            _host.Server.Data["parks"]["5a0000000000000000000001"]["villagers"] = new JArray(new JObject
            {
                ["_id"] = "5a0000000000000000000501", ["villager_id"] = "char_trader", ["cell_x"] = 24, ["cell_y"] = 24, ["cell_z"] = 0,
                ["active_dialogues"] = new JArray(), ["unlocked_professions"] = new JArray(), ["enabled"] = true,
            });
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            return ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS).Single();
        }

        private static IEnumerable<ContextMenuButtonConfig> Buttons(GameEntity villager)
        {
            return villager.GetModules<VillagerProfessionModule>().SelectMany(m => m.GetButtonConfig()).ToList();
        }
    }
}
