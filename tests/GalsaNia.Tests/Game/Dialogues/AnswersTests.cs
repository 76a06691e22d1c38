/*
 * Finds the merchant villager by his template id, taps him and presses his talk button. It then
 * taps the bubble until two answer buttons show, presses the second and checks which dialogue text
 * plays.
 */
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Tests.Game.ContextMenus;
using UnityEngine;
using Xunit;

namespace GalsaNia.Tests.Game.Dialogues
{
    /// <summary>The merchant's talk (dlg_merchant_talk) asks the player to answer: its two answers show as the villager's menu buttons.</summary>
    [Collection("UnityHost")]
    public class AnswersTests : GameRun
    {
        [Fact]
        public void The_merchants_talk_offers_two_answers_and_the_chosen_one_is_spoken()
        {
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            var merchant = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS)
                .Single(v => v.GetModule<VillagerDataProvider>().Data.TemplateId == "char_merchant");
            // Answer buttons are told from the other menu buttons by being active and carrying
            // dialogue text that differs from their template's text.
            System.Func<ContextMenuButton[]> answers = () => Object.FindObjectsOfType<ContextMenuButton>()
                .Where(b => b.gameObject.activeInHierarchy && b.Config.DialogueText != null && b.Config.DialogueText != b.Config.DialogueText.DialogueTemplate.text).ToArray();

            Tap.Press(Tap.On(merchant), "bereden");
            // Bubble.Click does nothing while no bubble shows, so each step may read on until the
            // answers appear; 60 steps of 0.1 s bound the wait.
            Assert.True(RunUntil(() => { Bubble.Click(); return answers().Length == 2; }, 60, 0.1f));
            ((UnityEngine.UI.Button)answers()[1].Button).onClick.Invoke();

            // The pressed answer, index 1 and so the second, is expected to play
            // dlg_merchant_talk_1_2_text.
            Assert.Equal("dlg_merchant_talk_1_2_text", ServiceLocator.Instance.GetService<IDialogueManager>().DialoguePlayer.CurrentDialogueText.text);
        }
    }
}
