/*
 * Tests the border module on a building. From the footprint it works out inner cells, rim cells
 * and one spot cell in front of the middle of each side. These are kept in local coordinates and
 * mapped to map cells through the spatial module. A 5 x 5 ground grid crossed by a path shows that
 * the spots land on path, and a resize shows the border is worked out again.
 */
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using Xunit;
using static GalsaNia.Tests.Core.Game.EntityTestKit;

namespace GalsaNia.Tests.Core.Game
{
    public class BorderAndGroundModuleTests
    {
        [Fact]
        public void A_building_border_finds_the_ground_in_front_of_its_sides()
        {
            var bus = new MessageBus();
            var manager = new EntityManager(bus);
            for (int x = 9; x <= 13; x++)
            {
                for (int y = 9; y <= 13; y++)
                {
                    var ground = Place(bus, SilentEntityManager.LAYER_GROUND, x, y, Block(1, 1));
                    // Column 11 and row 11 are path, a cross through the middle of the 3 x 3 mill
                    // at 10 to 12, so each side's middle neighbour lands on path.
                    ground.AddModule(new GroundModule { MaterialName = x == 11 || y == 11 ? "path" : "grass" });
                    manager.AddEntity(ground);
                }
            }
            var mill = Place(bus, SilentEntityManager.LAYER_GAME_OBJECT, 10, 10, Block(3, 3));
            var border = new BorderModule();
            mill.AddModule(border);
            manager.AddEntity(mill);
            var spatial = (SpatialModule)mill.Spatial;

            var spots = spatial.ToGlobal(border.SpotCells).ToList();

            // The mill spans 10 to 12 on both axes, so the cells one step outside the middle of
            // each side are (11,9), (9,11), (13,11) and (11,13).
            Assert.Equal(new[] { "11,9", "9,11", "13,11", "11,13" }, Cells(spots));
            Assert.All(spots, spot => Assert.Equal("path", manager.GetGroundEntity(spot).GetModule<GroundModule>().MaterialName));
            Assert.Equal(new[] { "11,11" }, Cells(spatial.ToGlobal(border.InnerCells)));
            // A 3 x 3 block has 9 cells, 1 of them inner, leaving 8 on the rim.
            Assert.Equal(8, border.RimCells.Count);
            Assert.Equal(new[] { mill }, manager.GetNonGroundEntitiesAt(At(12, 12)));
        }

        [Fact]
        public void The_border_is_rebuilt_when_the_footprint_changes_and_stays_local_when_moved()
        {
            var bus = new MessageBus();
            var barn = Place(bus, SilentEntityManager.LAYER_GAME_OBJECT, 0, 0, Block(3, 3));
            var border = new BorderModule();
            barn.AddModule(border);
            Assert.Equal(new[] { "1,1" }, Cells(border.InnerCells));

            barn.Spatial.MoveTo(At(20, 20));
            // Moving the barn leaves the cells local, still 1,1.
            Assert.Equal(new[] { "1,1" }, Cells(border.InnerCells));

            ((SpatialModule)barn.Spatial).Reset(20, 20, Block(4, 3));
            // A 4 x 3 footprint has inner cells 1,1 and 2,1 and 12 − 2 = 10 rim cells.
            Assert.Equal(new[] { "1,1", "2,1" }, Cells(border.InnerCells));
            Assert.Equal(10, border.RimCells.Count);
        }
    }
}
