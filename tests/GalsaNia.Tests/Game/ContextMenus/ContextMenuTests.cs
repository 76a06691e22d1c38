using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Decoration.Scripts;
using GalsaNia.Quatatia.Modules.Error;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Modules.Friends.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using UnityEngine;
using Xunit;

namespace GalsaNia.Tests.Game.ContextMenus
{
    /// <summary>A context menu closed under an entity that leaves the scene: collected, or left behind by a park switch.</summary>
    [Collection("UnityHost")]
    public class ContextMenuTests : GameRun
    {
        private IInstanceManager Instances
        {
            get { return ServiceLocator.Instance.GetService<IInstanceManager>(); }
        }

        [Fact]
        public void A_bench_collected_from_its_menu_leaves_the_game_running()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));

            Tap.Press(Tap.On(Decoration(Cell.GetCell(22, 20))));
            RunUntil(() => false, 30);

            Assert.Null(Object.FindObjectOfType<ContextMenuBase>());
            Assert.DoesNotContain(Of<ShowPopupMessage>(), p => p.PopupType == typeof(ErrorNotification));
            Assert.IsType<DecorationContextMenu>(Tap.On(Decoration(Cell.GetCell(18, 22))));
        }

        /// <summary>
        /// The friend is visited with the bench's menu open; the friend's decoration does the visit's
        /// jobs and shows its menu, and the OK of the star popup goes back with it open.
        /// </summary>
        [Fact]
        public void A_friend_visited_and_left_with_a_menu_open_closes_it_and_shows_no_error()
        {
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            Tap.On(Decoration(Cell.GetCell(22, 20)));
            var friends = ServiceLocator.Instance.GetService<IFriendsManager>();
            friends.Visits.VisitFriend(Of<FriendsChangedMessage>().Last().Friends.Single(f => f.Name == "Tester_B"));
            Assert.True(RunUntil(() => Of<ParkSwitchedMessage>().Any()));

            Assert.NotNull(Tap.On(Instances.Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.DECORATIONS).Single()));
            Popups.Click(0);
            Assert.True(RunUntil(() => Of<ParkSwitchedMessage>().Count() == 2));
            RunUntil(() => false, 10);

            Assert.True(Instances.IsMain);
            Assert.Null(Object.FindObjectOfType<ContextMenuBase>());
            Assert.DoesNotContain(Of<ShowPopupMessage>(), p => p.PopupType == typeof(ErrorNotification));
            Assert.IsType<DecorationContextMenu>(Tap.On(Decoration(Cell.GetCell(22, 20))));
        }

        private GameEntity Decoration(Cell cell)
        {
            return Instances.Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.DECORATIONS).Single(e => e.Spatial.Cell == cell);
        }
    }
}
