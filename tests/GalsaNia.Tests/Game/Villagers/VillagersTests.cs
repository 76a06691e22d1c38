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

        /// <summary>A task whose provider is the villager: its quest button plays the task's dialogue, after which the task is offered.</summary>
        [Fact]
        public void A_villager_gives_its_quest_through_the_quest_dialogue()
        {
            ((JArray)_host.Server.Data["templates"]["dialogues/getDialogues"]["dialogues"]).Add(
                new JObject { ["_id"] = "dlg_quest", ["type"] = "Talk", ["text"] = new JObject { ["speaker"] = "player" } });
            ((JArray)_host.Server.Data["users"]["accounts"][0]["profile"]["tasks"]).Add(new JObject
            {
                ["_id"] = "5a0000000000000000000301", ["task_template_id"] = "task_level_2", ["provider_id"] = "char_trader", ["task_type"] = "Task",
                ["State"] = 0, ["Flags"] = new JArray(), ["accept_info"] = new JObject { ["actions"] = new JArray(), ["dialogue_id"] = "dlg_quest" },
                ["redeem_info"] = new JObject { ["actions"] = new JArray() }, ["Conditions"] = new JArray(),
            });
            var villager = Start();

            var quest = villager.GetModule<EntityTaskModule>().GetButtonConfig().Single();
            Assert.Equal("quest", quest.Icon);
            quest.ClickDelegate(null);
            var player = ServiceLocator.Instance.GetService<IDialogueManager>().DialoguePlayer;
            while (player.ProgressDialogue(false, true))
            {
            }
            player.StopDialogue(false);

            var offer = Of<ShowPopupMessage>().Single(p => p.PopupType == typeof(AcceptTaskNotification));
            Assert.Equal("5a0000000000000000000301", (string)((AcceptTaskNotificationData)offer.Data).Task.Id);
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
