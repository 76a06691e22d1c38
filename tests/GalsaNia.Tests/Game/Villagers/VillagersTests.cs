using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Tasks.Scripts;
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
    /// <summary>A villager of the park (the trader), tapped and talked to in its context menu.</summary>
    [Collection("UnityHost")]
    public class VillagersTests : GameRun
    {
        [Fact]
        public void A_tapped_villager_is_walked_to_and_talked_to_in_its_context_menu()
        {
            var villager = Start();

            Tap.On(villager);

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
    }
}
