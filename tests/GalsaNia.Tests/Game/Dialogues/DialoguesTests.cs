using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;
using GalsaNia.Quatatia.Modules.Mailbox.Scripts;
using GalsaNia.Quatatia.Modules.Triggers.Messages;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Tests.Game.ContextMenus;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GalsaNia.Tests.Game.Dialogues
{
    /// <summary>
    /// The trader's talk (the data's dlg_trader_talk), started by the talk button of his menu and
    /// read by taps on the bubble; Tester_A's triggers wait for it to finish.
    /// </summary>
    [Collection("UnityHost")]
    public class DialoguesTests : GameRun
    {
        [Fact]
        public void A_dialogue_played_to_its_end_finishes_and_fires_what_waits_for_it()
        {
            DialoguePlayer player = Talk();
            Assert.True(Manager.InDialogue);

            Assert.True(RunUntil(() => { Bubble.Click(); return player.DialogueFinished; }, 60, 0.1f));

            Assert.False(Manager.InDialogue);
            Assert.Equal("dlg_trader_talk", (string)Of<DialogueFinishedMessage>().Single().Dialogue.Id);
            Assert.Equal(new[] { "trg_rating", "trg_like" }, Of<TriggerExecutedMessage>().Select(m => (string)m.Trigger.Id));
        }

        /// <summary>The next start reads the dialogues from the template cache: they play as the server's do.</summary>
        [Fact]
        public void A_dialogue_from_the_template_cache_of_an_earlier_start_plays()
        {
            Assert.True(RunUntil(() => Of<GalsaNia.Core.Application.AllInitializedMessage>().Any()));
            // The cache writes one table a frame.
            RunUntil(() => false, 60);
            Restart();

            Assert.Equal("dlg_trader_talk_1_text", Talk().CurrentDialogueText.text);
            Assert.True(RunUntil(() => { Bubble.Click(); return Of<DialogueFinishedMessage>().Any(); }, 60, 0.1f));
            Assert.Equal("dlg_trader_talk", (string)Of<DialogueFinishedMessage>().Single().Dialogue.Id);
        }

        /// <summary>
        /// An essential dialogue takes over a running one, which counts as finished: the mailbox
        /// button, pressed away from the mailbox during the trader's talk, has the advisor point the way.
        /// </summary>
        [Fact]
        public void An_essential_dialogue_interrupts_a_running_one_which_counts_as_finished()
        {
            Talk();

            Object.FindObjectOfType<MailboxButton>().GetComponent<Button>().onClick.Invoke();

            Assert.Equal("advisor_goto_mailbox_text", Manager.DialoguePlayer.CurrentDialogueText.text);
            Assert.Equal("dlg_trader_talk", (string)Of<DialogueFinishedMessage>().Single().Dialogue.Id);
        }

        private static IDialogueManager Manager
        {
            get { return ServiceLocator.Instance.GetService<IDialogueManager>(); }
        }

        /// <summary>The game, then the trader tapped and his menu's talk button pressed: his talk plays.</summary>
        private DialoguePlayer Talk()
        {
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            var trader = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS)
                .Single(v => v.GetModule<VillagerDataProvider>().Data.TemplateId == "char_trader");
            Tap.Press(Tap.On(trader), "bereden");
            return Manager.DialoguePlayer;
        }
    }
}
