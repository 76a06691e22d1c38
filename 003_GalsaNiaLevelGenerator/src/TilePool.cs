/*
 * Holds candidate tiles and filters them by whether they could attach to a given connector or tile
 * side. The copying constructor stores clones that keep their source guids, and every query is a
 * lazy Where over the list.
 */
namespace GalsaNia.LevelGenerator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class TilePool : List<Tile>
    {
        public TilePool()
        {
        }

        public TilePool(IEnumerable<Tile> pool)
        {
            foreach (var tile in pool)
            {
                Add(new Tile(tile));
            }
        }

        /// <summary>
        /// If minConnectors exceeds maxConnectors it is lowered to match, so min 5 and max 3 yields
        /// only tiles with exactly 3 connectors.
        /// </summary>
        public IEnumerable<Tile> GetCompatible(Tile.Connector connector, int minConnectors, int maxConnectors)
        {
            if (minConnectors > maxConnectors)
                minConnectors = maxConnectors;

            return this.Where(tile => tile.GetCompatibleConnector(connector) != null && tile.Connectors.Count >= minConnectors && tile.Connectors.Count <= maxConnectors);
        }

        /// <summary>
        /// Finds tiles other than source, compared by reference, with a south connector as wide as
        /// any of source's north connectors. Only widths are compared, not position or entrance.
        /// </summary>
        public IEnumerable<Tile> GetCompatibleNorth(Tile source)
        {
            return this.Where(tile => tile != source && tile.GetConnectorsSouth().Any(tc => source.GetConnectorsNorth().Any(sc => sc.Bounds.XExpand == tc.Bounds.XExpand)));
        }

        public IEnumerable<Tile> GetCompatibleEast(Tile source)
        {
            return this.Where(tile => tile != source && tile.GetConnectorsWest().Any(tc => source.GetConnectorsEast().Any(sc => sc.Bounds.ZExpand == tc.Bounds.ZExpand)));
        }

        public IEnumerable<Tile> GetCompatibleSouth(Tile source)
        {
            return this.Where(tile => tile != source && tile.GetConnectorsNorth().Any(tc => source.GetConnectorsSouth().Any(sc => sc.Bounds.XExpand == tc.Bounds.XExpand)));
        }

        public IEnumerable<Tile> GetCompatibleWest(Tile source)
        {
            return this.Where(tile => tile != source && tile.GetConnectorsEast().Any(tc => source.GetConnectorsWest().Any(sc => sc.Bounds.ZExpand == tc.Bounds.ZExpand)));
        }
    }
}
