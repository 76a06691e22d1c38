using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Tests.Game.Inventory;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace GalsaNia.Tests.Game.Park
{
    /// <summary>
    /// A bench dragged from the inventory bar into the park, as the slot's DragObject hands the
    /// drag to the DragDropManager and the drag hands it the cell under the pointer.
    /// </summary>
    [Collection("UnityHost")]
    public class PlacingTests : GameRun
    {
        [Fact]
        public void A_bench_dragged_onto_an_occupied_cell_shows_the_invalid_cells_and_is_offered_for_discarding()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            var slot = Object.FindObjectsOfType<InventorySlotViewModel>().First(s => s.Slot == ServiceLocator.Instance.GetService<IInventoryManager>().GetSlotForProduct("bench"));
            var input = (InputManager)ServiceLocator.Instance.GetService<IInputManager>();
            var drag = ServiceLocator.Instance.GetService<DragDropManager>();

            drag.DoDragDrop(slot);
            Assert.IsType<DragDropConstructionMode>(input.GetCurrentInputMode());
            drag.OnDrag(new PointerEventData(EventSystem.current) { position = Camera.main.WorldToScreenPoint(new Vector3(22.5f, 0f, -20.5f)) });
            Assert.Contains(Cell.GetCell(22, 20), Of<ShowInvalidCellsMessage>().Last().Cells);
            drag.OnEndDrag(new PointerEventData(EventSystem.current));

            Assert.Single(Of<NoDropTargetFoundMessage>());
            Assert.Single(Of<ShowPopupMessage>());
            Assert.IsType<DefaultInputMode>(input.GetCurrentInputMode());
            Assert.Empty(Of<ShowInvalidCellsMessage>().Last().Cells);
        }
    }
}
