/*
 * Checks the rating and like popups that follow the trader's talk. The test waits for the first
 * updateParkSimulation command and finds the one trader villager by template id. It taps the
 * trader and picks "bereden", then clicks the speech bubble until a popup appears. It expects the
 * rating popup and answers it with the first button. Then it expects the like popup and closes it
 * by name, waiting until no popup remains.
 */
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Rating;
using GalsaNia.Quatatia.Modules.Social.Notifications;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Tests.Game.ContextMenus;
using GalsaNia.Tests.Game.Dialogues;
using Xunit;

namespace GalsaNia.Tests.Game.Rating
{
    /// <summary>The rating and the Facebook like popups, which Tester_A's triggers show once the trader's talk has been read; the like popup's close button declines it.</summary>
    [Collection("UnityHost")]
    public class RatingTests : GameRun
    {
        [Fact]
        public void The_traders_talk_brings_the_rating_popup_and_then_the_facebook_like_which_can_be_declined()
        {
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            // Single throws unless exactly one villager has the char_trader template.
            var trader = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS)
                .Single(v => v.GetModule<VillagerDataProvider>().Data.TemplateId == "char_trader");

            Tap.Press(Tap.On(trader), "bereden");
            // The bubble is clicked on every step, which advances the talk, until some popup is
            // shown.
            Assert.True(RunUntil(() => { Bubble.Click(); return Popups.Shown != null; }, 60, 0.1f));
            Assert.IsType<RatingNotification>(Popups.Shown);
            Popups.Click(0);

            Assert.True(RunUntil(() => Popups.Shown is FacebookLikeNotification, 60, 0.1f));
            Popups.Click("CloseButton");
            // Closing does not happen at once, so the test waits until no popup is active.
            Assert.True(RunUntil(() => Popups.Shown == null, 60, 0.1f));
        }
    }
}
