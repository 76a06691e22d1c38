/*
 * Helpers that the game tests import with using static. Place builds an entity as the factories
 * do, and Block gives a rectangular footprint starting at local 0,0. At and Cells convert between
 * coordinates, Cell objects and x,y strings for assertions. TestEntityType and TemplateModule give
 * an entity a named type, which the manager's type queries read through the template module.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;

namespace GalsaNia.Tests.Core.Game
{
    /// <summary>
    /// Builds entities the way the game's factories do: a renderer with a layer, a spatial module
    /// placed on the map and the module that publishes its moves on the bus.
    /// </summary>
    internal static class EntityTestKit
    {
        public static GameEntity Place(IMessageBus bus, string layer, int x, int y, CellSet footprint)
        {
            var entity = new GameEntity();
            entity.Renderer = new SpriteRenderModule { Layer = layer };
            entity.Spatial = new SpatialModule(entity);
            entity.AddModule(new SpatialStatePublisherModule(bus));
            // Places the entity with its footprint at x,y, after the publisher is attached.
            entity.Spatial.Init(x, y, footprint, 0);
            return entity;
        }

        public static CellSet Block(int width, int height)
        {
            return new CellSet(0, 0, width, height, 0, 1);
        }

        public static Cell At(int x, int y)
        {
            return Cell.GetCell(x, y);
        }

        /// <summary>
        /// Formats cells as x,y in enumeration order, so assertions on the list also check order.
        /// </summary>
        public static List<string> Cells(IEnumerable<Cell> cells)
        {
            var result = new List<string>();
            foreach (var cell in cells)
                result.Add(cell.X + "," + cell.Y);
            return result;
        }
    }

    internal class TestEntityType : GameEntityType
    {
        public TestEntityType(string type) : base(type)
        {
        }
    }

    internal class TemplateModule : IGameEntityModule, ITemplateNameProviderModule
    {
        public TemplateModule(GameEntityType type)
        {
            GameEntityType = type;
        }

        public GameEntity Owner { get; set; }
        public GameEntityType GameEntityType { get; private set; }

        public string TemplateName
        {
            // The template name is the type's own string.
            get { return GameEntityType.TypeString; }
        }
    }
}
