/*
 * Holds a growing level as a list of placed tiles linked through their connectors, plus content
 * items that each reserve a cuboid. The first tile in the list is the origin. AddTile positions a
 * new tile against an open connector through GetTargetBounds and links it to every open end that
 * would place it at the same spot; AddTile does not call the IsSpace checks itself. RemoveTile
 * unlinks a tile and also drops tiles that lose their path to the origin, which a depth-first
 * ConnectedToOrigin search finds. Hop counts come from a breadth-first search whose queue and
 * closed set are fields shared across calls and emptied before each return.
 */
namespace GalsaNia.LevelGenerator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    public class Level
    {
        /// <summary>
        /// Insertion order matters: element 0 is the origin, and RemoveTile refuses to remove it,
        /// so it stays first.
        /// </summary>
        private List<Tile> _tiles = new List<Tile>();
        /// <summary>
        /// Keys are content items and values their reserved cuboids; AddContent keeps keys unique
        /// and values from overlapping.
        /// </summary>
        private Dictionary<ILevelContent, Cuboid> _content = new Dictionary<ILevelContent, Cuboid>();

        public IEnumerable<Tile> Tiles { get { return _tiles; } }
        public int TileCount { get { return _tiles.Count; } }
        public IEnumerable<KeyValuePair<ILevelContent, Cuboid>> Content { get { return _content; } }
        public int ContentCount { get { return _content.Count; } }
        /// <summary>
        /// First() throws on an empty list; each constructor fills the list from a start tile or a
        /// source level.
        /// </summary>
        public Tile Origin { get { return _tiles.First(); } }
        
        /// <summary>
        /// Working sets for GetHopsInfo, kept as fields, so one search must finish before another
        /// starts on the same level.
        /// </summary>
        private Queue<HopsInfo> _open = new Queue<HopsInfo>();
        private HashSet<HopsInfo> _closed = new HashSet<HopsInfo>();

        public Level(Tile origin)
        {
            _tiles.Add(origin);
        }

        /// <summary>
        /// Clones every tile, keeping its guid so Equals matches the source tile, and then rebuilds
        /// the links between the clones. For each linked connector of a source tile, the clone's
        /// matching connector is found through Connector.Equals (same bounds, equal owner). If that
        /// connector is still unlinked, the target clone's compatible connector is looked up and
        /// both ends are linked. The unlinked check stops the second visit, from the partner tile's
        /// side, from linking the pair again.
        /// </summary>
        public Level(Level level)
        {
            foreach (var tile in level._tiles)
            {
                _tiles.Add(new Tile(tile));
            }

            foreach (var tile in level._tiles)
            {
                var selfTile = _tiles.FirstOrDefault(candidate => candidate.Equals(tile));

                foreach (var tileConnector in tile.Connectors)
                {
                    if (tileConnector.Target != null)
                    {
                        var targetTile = _tiles.FirstOrDefault(candidate => candidate.Equals(tileConnector.Target.Owner));

                        if (targetTile != null)
                        {
                            var selfTileConnector = selfTile.Connectors.FirstOrDefault(canditate => canditate.Equals(tileConnector));

                            if (selfTileConnector.Target == null)
                            {
                                var targetSelfTileConnector = targetTile.GetCompatibleConnector(selfTileConnector);

                                selfTileConnector.Connect(targetSelfTileConnector);
                                targetSelfTileConnector.Connect(selfTileConnector);
                            }
                        }
                    }
                }
            }

            // The dictionary is new, but it holds the same content keys and Cuboid objects as the
            // source, so changing a cuboid in place affects both levels.
            _content = new Dictionary<ILevelContent, Cuboid>(level._content);
        }

        /// <summary>
        /// Returns null rather than throwing for content not in the level.
        /// </summary>
        internal Cuboid GetTargetBounds(ILevelContent content)
        {
            if (_content.ContainsKey(content))
                return _content[content];
            else
                return null;
        }

        internal Tile GetContainingTile(Cuboid bounds)
        {
            return _tiles.FirstOrDefault(tile => tile.Bounds.Contains(bounds, true));
        }

        /// <summary>
        /// Counts from the connector's owner tile; the origin tile itself yields 1, and -1 means no
        /// linked path.
        /// </summary>
        internal int GetHopsToOrigin(Tile.Connector openend)
        {
            return GetHops(openend.Owner, Origin);
        }

        /// <summary>
        /// Contains uses Tile.Equals, so a clone of a placed tile also counts as present.
        /// </summary>
        public bool ContainsTile(Tile tile)
        {
            return _tiles.Contains(tile);
        }

        public bool ContainsTileWithId(string id)
        { 
            return _tiles.Any(tile => tile.Id == id);
        }

        public bool ContainsContent(ILevelContent content)
        {
            return _content.ContainsKey(content);
        }

        /// <summary>
        /// Positions the tile against target and links it to every open end that yields the same
        /// position, which includes target itself. Nothing happens if the tile is already present
        /// or has no connector compatible with target; free space is not checked here.
        /// </summary>
        public void AddTile(Tile tile, Tile.Connector target)
        {
            var contacts = new List<Tile.Connector>();

            if (!_tiles.Contains(tile))
            {
                var tileTargetBounds = GetTargetBounds(tile, target);

                if (tileTargetBounds != null)
                {
                    // Open ends are gathered before the tile is added, so the tile's own
                    // connectors are never among them.
                    foreach (var openEnd in GetOpenEnds())
                    {
                        var newTargetBounds = GetTargetBounds(tile, openEnd);

                        if (newTargetBounds != null)
                        {
                            if (newTargetBounds.SamePlace(tileTargetBounds))
                            {
                                contacts.Add(openEnd);
                            }
                        }
                    }

                    tile.SetBounds(tileTargetBounds);
                    _tiles.Add(tile);
                }
            }

            // Links both directions, because Connect only sets the connector it is called on;
            // contacts is empty when the tile was not placed.
            foreach (var contact in contacts)
            {
                var ownConnector = tile.GetCompatibleConnector(contact);

                ownConnector.Connect(contact);
                contact.Connect(ownConnector);
            }
        }

        /// <summary>
        /// Min and max start at 0, so the result always includes the point (0,0,0): tiles spanning
        /// only X 2..5 give X 0 and width 5. The extents are cast to byte, so each must stay within
        /// 0..255.
        /// </summary>
        public Cuboid GetLevelBounds()
        {
            int minX = 0;
            int minY = 0;
            int minZ = 0;
            int maxX = 0;
            int maxY = 0;
            int maxZ = 0;

            foreach (var tile in _tiles)
            {
                if (tile.Bounds.X < minX)
                    minX = tile.Bounds.X;

                if (tile.Bounds.X2 > maxX)
                    maxX = tile.Bounds.X2;

                if (tile.Bounds.Y < minY)
                    minY = tile.Bounds.Y;

                if (tile.Bounds.Y2 > maxY)
                    maxY = tile.Bounds.Y2;

                if (tile.Bounds.Z < minZ)
                    minZ = tile.Bounds.Z;

                if (tile.Bounds.Z2 > maxZ)
                    maxZ = tile.Bounds.Z2;
            }

            return new Cuboid(minX, minY, minZ, (byte)(maxX - minX), (byte)(maxY - minY), (byte)(maxZ - minZ));
        }

        /// <summary>
        /// Returns false when any placed tile intersects or contains the box; an empty level always
        /// has space.
        /// </summary>
        public bool IsSpace(Cuboid bounds)
        {
            for (int i = 0; i < _tiles.Count; i++)
            {
                Tile tile = _tiles[i];

                if (tile.Bounds.Intersects(bounds) || tile.Bounds.Contains(bounds, false))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Computes where tile would sit if its compatible connector met target. Y and size are
        /// kept from tile's current bounds, and the result is null without a compatible connector.
        /// Example for a north target: owner at X 10 and Z 20, target at local X 2, tile's
        /// connector at local X 1, tile depth 4. This gives X 11 and Z 16, so the tile spans Z
        /// 16..20 and touches the owner's north edge.
        /// </summary>
        public Cuboid GetTargetBounds(Tile tile, Tile.Connector target)
        {
            var tileConnector = tile.GetCompatibleConnector(target);

            if (tileConnector != null)
            {
                Cuboid res = new Cuboid(tile.Bounds);

                // If target is on none of its owner's four edges, res keeps tile's current X and
                // Z.
                if (target.Owner.HasConnectorNorth(target))
                {
                    res.X = target.Owner.Bounds.X + (target.Bounds.X - tileConnector.Bounds.X);
                    res.Z = target.Owner.Bounds.Z - tile.Bounds.ZExpand;
                }
                else if (target.Owner.HasConnectorEast(target))
                {
                    res.X = target.Owner.Bounds.X2;
                    res.Z = target.Owner.Bounds.Z + (target.Bounds.Z - tileConnector.Bounds.Z);
                }
                else if (target.Owner.HasConnectorSouth(target))
                {
                    res.X = target.Owner.Bounds.X + (target.Bounds.X - tileConnector.Bounds.X);
                    res.Z = target.Owner.Bounds.Z2;
                }
                else if (target.Owner.HasConnectorWest(target))
                {
                    res.X = target.Owner.Bounds.X  - tile.Bounds.XExpand;
                    res.Z = target.Owner.Bounds.Z + (target.Bounds.Z - tileConnector.Bounds.Z);
                }

                return res;
            }
            else
                return null;
        }

        /// <summary>
        /// Rejects a placement that overlaps a tile, then checks each tile whose bounds touch it. A
        /// touching connector of that tile must have a compatible partner on the new tile; if no
        /// connector touches, no connector of the new tile may open onto that tile's wall.
        /// </summary>
        public bool IsSpace(Tile tile, Tile.Connector targetConnector)
        {
            var targetBounds = GetTargetBounds(tile, targetConnector);

            if (!IsSpace(targetBounds))
                return false;

            var compatibleConnector = tile.GetCompatibleConnector(targetConnector);

            foreach (var other in _tiles)
            {
                if (other.Bounds.HasContact(targetBounds))
                {
                    // Only the first touching connector of each neighbour is tested.
                    var touchingConnector = other.Connectors.FirstOrDefault(e => e.GetAbsoluteBounds().HasContact(targetBounds));

                    if (touchingConnector != null && tile.GetCompatibleConnector(touchingConnector) == null)
                        return false;

                    // Connector bounds are local, so they are shifted by the placement's corner
                    // before the contact test.
                    if (touchingConnector == null && tile.Connectors.Any(e => e.Bounds.Translated(targetBounds.X, targetBounds.Y, targetBounds.Z).HasContact(other.Bounds)))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Uses reference equality, since Tile overrides Equals but not ==, so a clone of the
        /// origin is not the origin.
        /// </summary>
        public bool IsOrigin(Tile tile)
        {
            return tile == Origin;
        }

        /// <summary>
        /// Returns the removed tile followed by every tile that its removal cuts off from the
        /// origin. The result is empty when tile is the origin or not in the level.
        /// </summary>
        public IEnumerable<Tile> RemoveTile(Tile tile)
        {
            var result = new List<Tile>();

            if (tile != Origin && _tiles.Contains(tile))
            {
                result.Add(tile);
                _tiles.Remove(tile);
                
                foreach (var disconnected in Disconnect(tile))
                    result.Add(disconnected);
            }

            return result;
        }

        public bool RemoveContent(ILevelContent content)
        {
            if (_content.ContainsKey(content))
                return _content.Remove(content);
            else
                return false;
        }

        /// <summary>
        /// Returns a new list, so callers may change links while iterating it.
        /// </summary>
        public IEnumerable<Tile.Connector> GetOpenEnds()
        {
            List<Tile.Connector> res = new List<Tile.Connector>();

            foreach (var tile in _tiles)
            {
                foreach (var connector in tile.Connectors.Where(con => con.Target == null))
                {
                    res.Add(connector);
                }
            }

            return res;
        }

        public int GetOpenEndsCount()
        {
            int res = 0;

            for (int i = 0; i < _tiles.Count; i++)
            {
                Tile tile = _tiles[i];

                for (int o = 0; o < tile.Connectors.Count; o++)
                {
                    if (tile.Connectors[o].Target == null)
                    {
                        res++;
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Adds the tile's Id once per open connector, so a tile with three open ends appears three
        /// times.
        /// </summary>
        public List<string> GetOpenEndsIds()
        {
            List<string> res = new List<string>();

            for (int i = 0; i < _tiles.Count; i++)
            {
                Tile tile = _tiles[i];

                for (int o = 0; o < tile.Connectors.Count; o++)
                {
                    if (tile.Connectors[o].Target == null)
                    {
                        res.Add(tile.Id);
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Checks overlap only with other content, not with tiles; returns false for a duplicate
        /// key or an overlap.
        /// </summary>
        public bool AddContent(ILevelContent content, Cuboid target)
        {
            if (!_content.ContainsKey(content) && IsSpace(content, target))
            {
                _content.Add(content, target);
                return true;
            }
            else
                return false;
        }

        public bool IsSpace(ILevelContent content, Cuboid target)
        {
            // Content is blocked where an existing entry intersects or contains the target.
            return !_content.Any(cont => cont.Value.Intersects(target) || cont.Value.Contains(target, false));
        }

        /// <summary>
        /// Gathers, across all tiles, the spaces stored under a key equal to content.Type.
        /// </summary>
        public IEnumerable<Cuboid> GetSpaces(ILevelContent content)
        {
            List<Cuboid> res = new List<Cuboid>();

            foreach (var tile in _tiles)
            {
                foreach (var spaces in tile.ContentSpaces.Where(s => s.Key.Equals(content.Type)))
                {
                    res.AddRange(spaces.Value);
                }
            }

            return res;
        }


        /// <summary>
        /// Content whose cuboid no tile contains, such as content left behind after RemoveTile. The
        /// query is lazy over _content, and changing a Dictionary during enumeration throws, so
        /// copy the result to a list before calling RemoveContent for each entry.
        /// </summary>
        public IEnumerable<KeyValuePair<ILevelContent, Cuboid>> GetDeadContent()
        {
            return _content.Where(content => !_tiles.Any(tile => tile.Bounds.Contains(content.Value, false)));
        }

        /// <summary>
        /// For each linked connector, unlinks both ends and searches from the former neighbour. If
        /// that search cannot reach the origin, every tile it visited belongs to the cut-off part
        /// and is removed from the level and returned. A failed search has explored everything
        /// reachable, because Any stops early only on success.
        /// </summary>
        private IEnumerable<Tile> Disconnect(Tile tile)
        {
            var result = new List<Tile>();

            foreach (var connector in tile.Connectors)
            {
                if (connector.Target != null)
                {
                    var target = connector.Target.Owner;

                    connector.Target.Disconnect();
                    connector.Disconnect();
    
                    var visited = new List<Tile>();

                    if (!ConnectedToOrigin(target, visited))
                    {
                        foreach (var vTile in visited)
                        {
                            result.Add(vTile);
                            _tiles.Remove(vTile);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// One search node: the tile, its hop count (the start tile counts as 1) and the node it
        /// was reached from, so following Parent gives the path back to the start.
        /// </summary>
        public class HopsInfo
        {
            public Tile Tile;
            public int Hops;
            public HopsInfo Parent;

            public HopsInfo()
            {
            }
        }

        /// <summary>
        /// Returns -1 when either tile is null or no linked path exists.
        /// </summary>
        public int GetHops(Tile startTile, Tile endTile)
        {
            var info = GetHopsInfo(startTile, endTile);

            if (info != null)
                return info.Hops;
            else
                return -1;
        }

        /// <summary>
        /// Breadth-first search over linked connectors. The queue is first-in-first-out, so the
        /// first time endTile is dequeued its hop count is minimal. A start equal to the end
        /// returns a count of 1 at once.
        /// </summary>
        public HopsInfo GetHopsInfo(Tile startTile, Tile endTile)
        {
            if (startTile == null || endTile == null)
                return null;

            _open.Enqueue(new HopsInfo() { Tile = startTile, Hops = 1 });

            while (_open.Count > 0)
            {
                var current = _open.Dequeue();

                if (current.Tile == endTile)
                {
                    // Clearing on both exits leaves the shared fields empty for the next call.
                    _open.Clear();
                    _closed.Clear();
                    
                    return current;
                }

                _closed.Add(current);

                foreach (var connector in current.Tile.Connectors.Where(con => con.Target != null))
                {
                    var openTile = _open.FirstOrDefault(hi => hi.Tile == connector.Target.Owner);

                    // A queued entry is only updated when the new count is lower; otherwise the
                    // neighbour is enqueued unless it has already been dequeued.
                    if (openTile != null && openTile.Hops > current.Hops + 1)
                    {
                        openTile.Hops = current.Hops + 1;
                        openTile.Parent = current;
                    }
                    else if (!_closed.Any(hi => hi.Tile == connector.Target.Owner))
                    {
                        _open.Enqueue(new HopsInfo() { Tile = connector.Target.Owner, Hops = current.Hops + 1, Parent = current });
                    }
                }
            }

            _open.Clear();
            _closed.Clear();

            return null;
        }

        /// <summary>
        /// Depth-first search that records every reached tile in visited. Returning false for an
        /// already visited tile only ends that branch, since that tile is still being explored
        /// higher up. The origin is compared by reference.
        /// </summary>
        private bool ConnectedToOrigin(Tile tile, List<Tile> visited)
        {
            if (!visited.Contains(tile))
            {
                visited.Add(tile);

                return tile == Origin || tile.Connectors.Any(c => c.Target != null && (c.Target.Owner == Origin || ConnectedToOrigin(c.Target.Owner, visited)));
            }
            else
                return false;
        }

        /// <summary>
        /// For each side that has connectors and does not hold connector, adds a box of target's
        /// size next to target. East starts at X2 and south at Z2, while north and west use the
        /// negated far edge.
        /// </summary>
        private IEnumerable<Cuboid> GetBounderies(Cuboid target, Tile tile, Tile.Connector connector)
        {
            var res = new List<Cuboid>();

            if (tile.GetConnectorsNorth().Count() > 0 && !tile.GetConnectorsNorth().Contains(connector))
                res.Add(new Cuboid(target.X, target.Y, -target.Z2, target.XExpand, target.YExpand, target.ZExpand));

            if (tile.GetConnectorsEast().Count() > 0 && !tile.GetConnectorsEast().Contains(connector))
                res.Add(new Cuboid(target.X2, target.Y, target.Z, target.XExpand, target.YExpand, target.ZExpand));

            if (tile.GetConnectorsSouth().Count() > 0 && !tile.GetConnectorsSouth().Contains(connector))
                res.Add(new Cuboid(target.X, target.Y, target.Z2, target.XExpand, target.YExpand, target.ZExpand));

            if (tile.GetConnectorsWest().Count() > 0 && !tile.GetConnectorsWest().Contains(connector))
                res.Add(new Cuboid(-target.X2, target.Y, target.Z, target.XExpand, target.YExpand, target.ZExpand));

            return res;
        }
    }
}
