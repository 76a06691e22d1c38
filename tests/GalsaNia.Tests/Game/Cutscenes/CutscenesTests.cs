using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cutscenes.Messages;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Intro;
using GalsaNia.Tests.Game.Intro;
using UnityEngine;
using Xunit;

namespace GalsaNia.Tests.Game.Cutscenes
{
    /// <summary>
    /// The welcome cutscene, which the data's trigger trg_intro_cutscene starts on the player's
    /// first game start: a new player plays the intro to its end (the girl chosen), StartCutsceneAction
    /// stops the player's walk and asks for it, the scene's cutscene component plays its prefab,
    /// whose dialogue event lets the player's stand-in speak, to its end.
    /// </summary>
    [Collection("UnityHost")]
    public class CutscenesTests : GameRun
    {
        [Fact]
        public void The_intro_played_to_its_end_plays_the_welcome_cutscene_to_its_end()
        {
            // A new player, as in IntroTests.
            _host.Server.Data["users"]["accounts"][0]["profile"]["finished_intro"] = false;
            CharacterSelection selection = null;
            Assert.True(RunUntil(() =>
            {
                IntroTests.ClickThrough();
                return (selection = Object.FindObjectOfType<CharacterSelection>()) != null && selection.Welcome.gameObject.activeInHierarchy;
            }, 900));
            Object.FindObjectOfType<IntroController>().Female.OnPointerClick(null);
            selection.NameInput.text = "Heroine";
            WindowViews.Click(selection, "Name/Confirm");
            Assert.True(RunUntil(() =>
            {
                IntroTests.ClickThrough();
                return Of<CutsceneStartedMessage>().Any();
            }, 900));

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
