/*
 * Runs the game until all is initialized, taps the decoration on cell 22,20 and presses the first
 * button of its menu. After 30 more frames it checks that no menu is left open and no error popup
 * was asked for, and that tapping another decoration still opens a decoration menu.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Decoration.Scripts;
using GalsaNia.Quatatia.Modules.Error;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Park;
using UnityEngine;
using Xunit;

namespace GalsaNia.Tests.Game.ContextMenus
{
    /// <summary>A context menu closed under an entity that leaves the scene, collected (a park switch: FriendsTests' visit).</summary>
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
            // The condition never holds, so this only steps 30 frames for the press to play out.
            RunUntil(() => false, 30);

            Assert.Null(Object.FindObjectOfType<ContextMenuBase>());
            Assert.DoesNotContain(Of<ShowPopupMessage>(), p => p.PopupType == typeof(ErrorNotification));
            Assert.IsType<DecorationContextMenu>(Tap.On(Decoration(Cell.GetCell(18, 22))));
        }

        private GameEntity Decoration(Cell cell)
        {
            // Single throws unless exactly one decoration stands on the cell.
            return Instances.Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.DECORATIONS).Single(e => e.Spatial.Cell == cell);
        }
    }
}
