using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cutscenes.Messages;
using GalsaNia.Quatatia.Modules.Dialogues;
using UnityEngine;
using Xunit;

namespace GalsaNia.Tests.Game.Cutscenes
{
    /// <summary>
    /// The welcome cutscene: the scene's cutscene component plays its prefab, whose dialogue event
    /// lets the player's stand-in speak, to its end. The cutscene is asked for on the bus as
    /// StartCutsceneAction asks for it (the action first stops the player's walk, whose controller
    /// comes with the player's scene object).
    /// </summary>
    [Collection("UnityHost")]
    public class CutscenesTests : GameRun
    {
        [Fact]
        public void A_cutscene_plays_its_dialogue_to_its_end()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));

            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new StartCutsceneMessage("cut_welcome", new Vector3(20, 0, -20), this));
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
