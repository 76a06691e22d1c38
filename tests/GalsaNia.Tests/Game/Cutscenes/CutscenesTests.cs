using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cutscenes.Messages;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using Xunit;

namespace GalsaNia.Tests.Game.Cutscenes
{
    /// <summary>
    /// The welcome cutscene, which the data's trigger trg_intro_cutscene starts on the player's
    /// first game start: StartCutsceneAction stops the player's walk and asks for it, the scene's
    /// cutscene component plays its prefab, whose dialogue event lets the player's stand-in
    /// speak, to its end. The first start is announced as IntroManager announces it once the intro
    /// has been played (the intro's scene is not part of this job).
    /// </summary>
    [Collection("UnityHost")]
    public class CutscenesTests : GameRun
    {
        [Fact]
        public void The_first_game_starts_trigger_plays_the_welcome_cutscene_to_its_end()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            Assert.Empty(Of<CutsceneStartedMessage>());

            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new GameStartMessage(this, true));
            Assert.Single(Of<CutsceneStartedMessage>());
            var dialogues = ServiceLocator.Instance.GetService<IDialogueManager>();
            Assert.True(RunUntil(() => dialogues.InDialogue, 60, 0.1f));
            Assert.Equal("cut_welcome_text", dialogues.DialoguePlayer.CurrentDialogueText.text);

            Assert.True(RunUntil(() => Of<CutsceneFinishedMessage>().Any(), 60, 0.1f));
            Assert.False(dialogues.InDialogue);
            Assert.Equal("cut_welcome", Of<CutsceneFinishedMessage>().Single().CutsceneId);
        }
    }
}
