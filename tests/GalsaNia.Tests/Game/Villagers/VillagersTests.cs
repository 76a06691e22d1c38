using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Tasks.Scripts;
using GalsaNia.Quatatia.Modules.Trader.Scripts;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Modules.Villagers;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Villagers.Scripts;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Tests.Game.ContextMenus;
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

        /// <summary>
        /// The trader's unread talk (the data's dlg_trader_talk): its pin shows over the villager
        /// until the villager's menu opens, whose talk button lets the villager speak it.
        /// </summary>
        [Fact]
        public void The_talk_pin_shows_until_the_villagers_menu_opens_whose_talk_button_plays_the_dialogue()
        {
            var villager = Start();
            Assert.True(RunUntil(() => TalkPinShown(villager)));

            var menu = Tap.On(villager);
            Assert.IsType<VillagerContextMenu>(menu);
            Assert.True(RunUntil(() => !TalkPinShown(villager), 60, 0.1f));
            Tap.Press(menu, "bereden");

            var dialogues = ServiceLocator.Instance.GetService<IDialogueManager>();
            Assert.Equal("dlg_trader_talk_1_text", dialogues.DialoguePlayer.CurrentDialogueText.text);
            Assert.Same(villager.GetModule<IDialogueSpeaker>(), dialogues.DialoguePlayer.CurrentSpeaker);
        }

        /// <summary>Whether the scene's pin layer shows the villager's new-dialogue pin.</summary>
        private static bool TalkPinShown(GameEntity villager)
        {
            return Object.FindObjectsOfType<Pin>().Any(p => p.Config != null && p.PinType == "new_dialogue"
                && p.Config.PinProvider == villager.GetModule<PinModule>() && p.gameObject.activeInHierarchy);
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
