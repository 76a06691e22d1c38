using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.DailyMap;
using GalsaNia.Quatatia.Modules.DailyMap.Portal;
using GalsaNia.Quatatia.Modules.DailyMap.Portal.Scripts;
using GalsaNia.Quatatia.Modules.DailyMap.Scripts;
using GalsaNia.Quatatia.Modules.Error;
using GalsaNia.Quatatia.Modules.Fishing;
using GalsaNia.Quatatia.Modules.Fishing.Notifications;
using GalsaNia.Quatatia.Modules.LevelGeneration;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace GalsaNia.Tests.Game.DailyMap
{
    /// <summary>
    /// The daily map portal in the player's park, entered through its popup: the server's daily
    /// park (commands.json getDailyPark) is laid out by the level generator from the Meadow tiles.
    /// </summary>
    [Collection("UnityHost")]
    public class DailyMapTests : GameRun
    {
        private IInstanceManager Instances
        {
            get { return ServiceLocator.Instance.GetService<IInstanceManager>(); }
        }

        [Fact]
        public void Entering_the_open_portal_generates_the_daily_map_and_its_portal_leads_back()
        {
            Start();

            Click(Portal(Instances.Main), 1);
            Assert.True(RunUntil(() => Of<ParkSwitchedMessage>().Any()));

            Assert.True(Instances.Current.IsDaily);
            var level = ServiceLocator.Instance.GetService<ILevelGenerationManager>().CurrentLevel;
            Assert.Equal(new[] { "meadow_start", "meadow_glade" }, level.Tiles.Select(t => t.Id));
            Assert.Equal(0, level.GetOpenEndsCount());
            // The generator puts the fishing spot into the glade's content space, east of the start tile.
            var spot = Instances.Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.FISHING_SPOTS).Single();
            Assert.InRange(spot.Spatial.Cell.X, 20, 28);
            Assert.Equal(1, ServiceLocator.Instance.GetService<IStatistics>().GetStatValue("daily_maps_entered"));
            Assert.Single(_host.Server.ExecutedCommands, c => (string)c["command_name"] == "getDailyPark");

            // Closed there, the portal leads back; its result, asked for while the loading screen shows, shows once it hides
            // (after the start's news, when that shows on the way).
            Click(Portal(Instances.Current), 0);
            Assert.True(RunUntil(() => Of<ShowPopupMessage>().Any(p => p.PopupType == typeof(DailyMapResultNotification))));
            Assert.False(Popups.Shown is DailyMapResultNotification);
            Assert.True(RunUntil(() => { Popups.CloseNews(); return Popups.Shown is DailyMapResultNotification; }));
            Assert.True(Instances.IsMain && Of<LoadingScreenHiddenMessage>().Count() == 2, Instances.IsMain + " " + Of<LoadingScreenHiddenMessage>().Count());
        }

        [Fact]
        public void The_daily_maps_fishing_spot_is_walked_to_by_a_tap_and_its_trout_caught_is_kept_by_the_server()
        {
            Start();
            Click(Portal(Instances.Main), 1);
            Assert.True(RunUntil(() => Of<ParkSwitchedMessage>().Any() && Object.FindObjectOfType<GalsaNia.Quatatia.Dude.Dude>() != null
                && Object.FindObjectOfType<GalsaNia.Quatatia.Dude.Dude>().Initialized, 600, 0.05f));
            var spot = Instances.Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.FISHING_SPOTS).Single().GetModule<FishingSpotDataProvider>();

            // The spot lies beyond one walk's reach (the path finder's window): the player walks east first.
            var d = Object.FindObjectOfType<GalsaNia.Quatatia.Dude.Dude>();
            int x = d.ActualNavigationNode.X;
            var tap = new PointerEventData(EventSystem.current) { position = Camera.main.WorldToScreenPoint(d.ActualNavigationNode.Center + new Vector3(8f, 0f, 0f)) };
            Object.FindObjectOfType<DPad>().OnPointerDown(tap);
            Object.FindObjectOfType<DPad>().OnPointerUp(tap);
            Assert.True(RunUntil(() => d.ActualNavigationNode.X == x + 8 && !d.Moving, 600, 0.05f));
            ContextMenus.Tap.On(spot.Owner);
            Assert.True(RunUntil(() => Of<PopupOpenedMessage>().Any(p => p.PopupType == typeof(CatchFishNotification)), 600, 0.05f));
            var popup = (CatchFishNotification)Popups.Shown;
            Popups.Click("StartFishingButton");
            // Stopped with the pointer on the trout's icon.
            float icon = popup.ProductImageContainer.transform.Cast<Transform>().Min(i => ((RectTransform)i).anchoredPosition.x);
            Assert.True(RunUntil(() => popup.CatchPointer.rectTransform.anchoredPosition.x == icon, 200, 1f / 32f));
            Popups.Click("StopFishingButton");

            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "catchFish"), 600, 0.05f));
            Assert.Equal(1, spot.Data.Catchables.Single().Amount);
            Assert.Equal(1, (int)_host.Server.Data["users"]["accounts"].Last()["profile"].SelectToken("inventory.slots[?(@.item.product_id == 'fish_trout')].item.count"));
        }

        /// <summary>The open portal closed from its popup: the result popup waits for the server's result; the closed portal's countdown follows and closes by its button.</summary>
        [Fact]
        public void Closing_the_portal_shows_its_result_and_then_its_countdown()
        {
            Start();
            Click(Portal(Instances.Main), 0);

            Assert.True(RunUntil(() => Popups.Shown is DailyMapResultNotification, 60, 0.1f));
            var result = (DailyMapResultNotification)Popups.Shown;
            Assert.True(RunUntil(() => result.CloseButton.gameObject.activeSelf, 120, 0.25f));
            Assert.DoesNotContain(Of<ShowPopupMessage>(), p => p.PopupType == typeof(ErrorNotification));
            Popups.Click("CloseButton");
            Assert.True(RunUntil(() => Popups.Shown is PortalClosedNotification, 60, 0.1f));
            Assert.Matches(@"^2:\d\d h$", WindowViews.Text(Popups.Shown, "Time"));
            Popups.Click("CloseButton");
            Assert.True(RunUntil(() => !(Popups.Shown is PortalClosedNotification)));
        }

        /// <summary>A portal not enabled yet ignores the tap; one still cooling down only shows when it opens.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void A_portal_that_is_not_open_does_not_lead_to_the_daily_map(bool enabled)
        {
            _host.Server.Data["users"]["accounts"][0]["profile"]["next_portal_opens"] = enabled ? System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600 : (long?)null;
            Start();

            Assert.Equal(enabled, Tap<PortalClosedNotification>(Portal(Instances.Main)));
            Assert.Empty(_host.Server.ExecutedCommands.Where(c => (string)c["command_name"] == "getDailyPark"));
        }

        /// <summary>
        /// Starts the game with the data's daily map portal in the player's park and the data's
        /// fishing spot in the daily park for the generator to place.
        /// </summary>
        private void Start()
        {
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            _published.Clear();
        }

        private static PortalModule Portal(Instance instance)
        {
            return instance.EntityManager.GetEntitiesOfType(GameEntityTypeStone.PORTALS).Select(e => e.GetModule<PortalModule>()).Single(p => p != null);
        }

        /// <summary>Taps the portal and clicks the given button of the popup it shows.</summary>
        private void Click(PortalModule portal, int button)
        {
            Assert.True(Tap<EnterPortalNotification>(portal));
            Popups.Click(button);
        }

        /// <summary>
        /// Taps the portal's view; true once the popup T shows. The start's news, advert and plain news, which
        /// come with the park's notifications, are closed by their buttons when they show on the way.
        /// </summary>
        private bool Tap<T>(PortalModule portal)
        {
            ContextMenus.Tap.On(portal.Owner);
            return RunUntil(() =>
            {
                Popups.CloseNews();
                return Popups.Shown is T;
            }, 1200, 0.05f);
        }
    }
}
