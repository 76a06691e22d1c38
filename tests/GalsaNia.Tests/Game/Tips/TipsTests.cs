/*
 * Checks the watering tip that planting a field triggers. Start waits for initialisation, plants
 * through CarrotField and waits for the first popup, which these tests take to be the tip. The
 * tests read and mark the tip through the ITipManager service, page and close its popup, and open
 * the tip window from the task window's menu.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Tips;
using GalsaNia.Quatatia.Modules.Tasks.Scripts;
using GalsaNia.Quatatia.Modules.Tips.Scripts;
using Newtonsoft.Json.Linq;
using Xunit;
using static GalsaNia.Tests.Game.Windows.WindowControls;

namespace GalsaNia.Tests.Game.Tips
{
    /// <summary>
    /// A tip of two steps that the data's trigger shows once a field is planted; closing its popup
    /// marks it read, as TipNotification.Close does. The tip window lists it with its steps.
    /// </summary>
    [Collection("UnityHost")]
    public class TipsTests : GameRun
    {
        [Fact]
        public void A_tip_shown_and_closed_is_known_and_told_to_the_server_once()
        {
            Start();
            var shown = (TipNotificationData)Of<ShowPopupMessage>().Single(p => p.PopupType == typeof(TipNotification)).Data;
            Assert.Equal("tip_watering", (string)shown.Tip.Id);
            // The last step's Parent is the tip object itself, not a copy.
            Assert.Same(shown.Tip, shown.Tip.Steps.Last().Parent);

            Tips.TipRead(shown.Tip);
            // A second read of the same tip must not send a second command; the Single below
            // proves that.
            Tips.TipRead(shown.Tip);

            Assert.True(Tips.UserKnowsTip("tip_watering"));
            // The condition never holds, so the game runs through its whole budget and the lazy
            // batch goes out.
            RunUntil(() => false, 16, 1f);
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "setTipRead")));
            Assert.Equal("tip_watering", (string)_host.Server.ExecutedCommands.Single(c => (string)c["command_name"] == "setTipRead")["id"]);
        }

        [Fact]
        public void The_tip_popup_paged_to_its_last_step_is_closed_with_its_close_button()
        {
            Start();
            var popup = (TipNotification)Popups.Shown;
            // Close stays disabled until the last step is shown; with two steps, one NextStep
            // press reaches it.
            Assert.False(popup.CloseButton.interactable);

            Popups.Click("NextStep");

            Assert.True(popup.CloseButton.interactable);
            Popups.Click("Close");
            // Closing the popup marks the tip known, just as TipRead does.
            Assert.True(Tips.UserKnowsTip("tip_watering"));
        }

        [Fact]
        public void The_tip_window_lists_the_tips_and_shows_the_steps_of_the_one_chosen()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            // From the menu of the task window that the main menu opens.
            WindowViews.ClickMenu("Tasks");
            Click(Shown<TaskWindow>(), "WindowMenu/Tips");
            var window = Shown<TipWindow>();

            Click(window, "TipOverview/Pages/Page1/TipSelection(Clone)");

            Assert.False(window.TipOverview.activeSelf);
            // The detail view opens at the chosen tip's first step, so exactly one step view is
            // bound.
            Assert.Equal("tip_watering_1", window.TipDetail.GetComponentsInChildren<TipViewModel>().Single().Tip.StepId);
            Click(window, "GoBack");
            Assert.True(window.TipOverview.activeSelf);
            Assert.False(window.TipDetail.activeSelf);
        }

        private static ITipManager Tips
        {
            get { return ServiceLocator.Instance.GetService<ITipManager>(); }
        }

        /// <summary>The game, then a field planted and the game up to the trigger's run.</summary>
        private void Start()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            GalsaNia.Tests.Game.Agriculture.CarrotField.Plant(21, 22);
            // Any popup ends the wait; the casts in the tests expect the tip's to be the first one
            // shown.
            Assert.True(RunUntil(() => Of<ShowPopupMessage>().Any()));
        }
    }
}
