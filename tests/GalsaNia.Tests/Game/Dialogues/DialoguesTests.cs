using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Triggers.Messages;
using GalsaNia.Quatatia.Payment;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaNia.Tests.Game.Dialogues
{
    /// <summary>
    /// The player's welcome dialogue; the data's trigger grants 5 coins once it has been played to
    /// its end.
    /// </summary>
    [Collection("UnityHost")]
    public class DialoguesTests : GameRun
    {
        [Fact]
        public void A_dialogue_played_to_its_end_finishes_and_fires_what_waits_for_it()
        {
            Start();
            DialoguePlayer player = Manager.DialoguePlayer;
            Assert.Equal("player", player.CurrentSpeaker.SpeakerName);
            Assert.True(Manager.InDialogue);

            ClickThrough(player);

            Assert.True(player.DialogueFinished);
            Assert.False(Manager.InDialogue);
            Assert.Equal("dlg_welcome", (string)Of<DialogueFinishedMessage>().Single().Dialogue.Id);
            Assert.Equal("trg_after_welcome", (string)Of<TriggerExecutedMessage>().Single().Trigger.Id);
            Assert.Equal(505u, ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default));
        }

        /// <summary>The next start reads the dialogues from the template cache: they play as the server's do.</summary>
        [Fact]
        public void A_dialogue_from_the_template_cache_of_an_earlier_start_plays()
        {
            Assert.True(RunUntil(() => Of<GalsaNia.Core.Application.AllInitializedMessage>().Any()));
            // The cache writes one table a frame.
            RunUntil(() => false, 60);
            Restart();
            Start();

            Assert.Equal("player", Manager.DialoguePlayer.CurrentSpeaker.SpeakerName);
            ClickThrough(Manager.DialoguePlayer);
            Assert.Equal("dlg_welcome", (string)Of<DialogueFinishedMessage>().Single().Dialogue.Id);
        }

        /// <summary>
        /// While a dialogue plays, a nonessential one may not interrupt it; an essential one takes
        /// over, and the interrupted dialogue counts as finished.
        /// </summary>
        [Theory]
        [InlineData("dlg_aside", "dlg_welcome", 0)]
        [InlineData("dlg_other", "dlg_other", 1)]
        public void Only_essential_dialogues_interrupt_a_running_one(string other, string playing, int finished)
        {
            Start();

            DialoguePlayer player = Manager.StartDialogue(PlayerModule.Instance.Owner, Manager.GetDialogueById(other).text);

            Assert.Equal(playing, (string)player.CurrentDialogueText.DialogueTemplate.Id);
            Assert.Equal(finished, Of<DialogueFinishedMessage>().Count());
        }

        private static IDialogueManager Manager
        {
            get { return ServiceLocator.Instance.GetService<IDialogueManager>(); }
        }

        /// <summary>The player's clicks on the bubble until no text follows, then the bubble closes, as the dialogue UI does.</summary>
        private static void ClickThrough(DialoguePlayer player)
        {
            while (player.ProgressDialogue(false, true))
            {
            }
            player.StopDialogue(false);
        }

        /// <summary>The game, then the welcome dialogue played on the player.</summary>
        private void Start()
        {
            Assert.True(RunUntil(() => Of<GalsaNia.Core.Application.AllInitializedMessage>().Any()));
            Manager.StartDialogue(PlayerModule.Instance.Owner, Manager.GetDialogueById("dlg_welcome").text);
            Assert.True(Of<DialoguePlayerStartedMessage>().Any());
        }
    }
}
