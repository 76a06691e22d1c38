using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.Scripts;
using GalsaNia.Quatatia.Modules.Intro;
using GalsaNia.Quatatia.User;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GalsaNia.Tests.Game.Intro
{
    /// <summary>
    /// A new player: IntroLoader loads the Intro scene, the player picks the boy and a name, the
    /// intro's dialogues are clicked through (the chosen boy's lines while the intro camera's
    /// clips play), and the game starts once introFinished is sent.
    /// </summary>
    [Collection("UnityHost")]
    public class IntroTests : GameRun
    {
        [Fact]
        public void A_new_player_goes_through_the_intro_to_the_game()
        {
            // The test's device is registered at login as a copy of the first account (its
            // identifier is a hash of the machine), and every other test needs that copy past the
            // intro; so the intro's tests alone mark it unfinished.
            _host.Server.Data["users"]["accounts"][0]["profile"]["finished_intro"] = false;

            var lines = new List<string>();
            CharacterSelection selection = null;
            Assert.True(RunUntil(() =>
            {
                ClickThrough();
                return (selection = Object.FindObjectOfType<CharacterSelection>()) != null && selection.Welcome.gameObject.activeInHierarchy;
            }, 900));
            Assert.False(Of<AllInitializedMessage>().Any());
            Object.FindObjectOfType<IntroController>().Male.OnPointerClick(null);
            Assert.True(selection.Selection.gameObject.activeInHierarchy);
            Assert.False(selection.ButtonConfirm.interactable);
            selection.NameInput.text = "Hero";
            Assert.True(selection.ButtonConfirm.interactable);
            WindowViews.Click(selection, "Name/Confirm");

            Assert.True(RunUntil(() =>
            {
                lines.Add(ClickThrough());
                return Of<AllInitializedMessage>().Any();
            }, 900));
            Assert.Equal(Enumerable.Range(1, 5).Select(i => "cutscene_male_chosen_" + i + "_1_text by intro_male"),
                lines.Where(line => line != null && line.StartsWith("cutscene_male_chosen")).Distinct());
            var sent = _host.Server.ExecutedCommands.Single(c => (string)c["command_name"] == "introFinished");
            Assert.Equal("male", (string)sent["gender"]);
            Assert.Equal("Hero", (string)sent["player_name"]);
            Assert.True(ServiceLocator.Instance.GetService<IUserManager>().User.FinishedIntro);
            Assert.Null(Object.FindObjectOfType<IntroController>());
        }

        /// <summary>
        /// The player's tap on the dialogue bubble's click area while it shows; the line tapped and
        /// its speaker ("text by speaker"), or null.
        /// </summary>
        internal static string ClickThrough()
        {
            GameObject clickArea = Object.FindObjectOfType<DialogueViewModel>().ClickArea;
            if (!clickArea.activeInHierarchy)
            {
                return null;
            }
            DialoguePlayer player = ServiceLocator.Instance.GetService<IDialogueManager>().DialoguePlayer;
            string line = player.CurrentDialogueText.text + " by " + (player.CurrentSpeaker != null ? player.CurrentSpeaker.SpeakerName : null);
            clickArea.GetComponent<Button>().onClick.Invoke();
            return line;
        }
    }
}
