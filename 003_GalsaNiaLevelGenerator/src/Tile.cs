/*
 * Describes one level piece: a box with connectors, which are flat cuboids on its edges given in
 * coordinates local to the box, and optional content spaces grouped by a type key. A connector's
 * edge follows from its local position: Z 0 is north, Z equal to the depth is south, X 0 is west
 * and X equal to the width is east. GetCompatibleConnector pairs a connector with one of equal
 * size on the opposite edge. Connector links are one-way, so two Connect calls join a pair, and
 * copies keep the guid but drop links.
 */
namespace GalsaNia.LevelGenerator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    /// <summary>
    /// Equality rests on a guid shared by copies, so a clone equals its source and GetHashCode
    /// follows the guid; hashed collections match a clone with its source.
    /// </summary>
    public class Tile
    {
        public string Id { get; set; }
        public int Variants { get; set; }
        public bool ValidStartTile { get; set; }

        public Cuboid Bounds { get { return _bounds; } }
        /// <summary>
        /// Stores the given object without copying, so later changes to that cuboid move the tile.
        /// </summary>
        public void SetBounds(Cuboid bounds) { _bounds = bounds; }
        public List<Connector> Connectors { get { return _connectors; } }
        public Dictionary<object, List<Cuboid>> ContentSpaces { get { return _contentSpaces; } }

        /// <summary>
        /// Shared by copies unless newGuid is set.
        /// </summary>
        private Guid _guid;
        private Cuboid _bounds;
        private List<Connector> _connectors = new List<Connector>();
        private Dictionary<object, List<Cuboid>> _contentSpaces = new Dictionary<object, List<Cuboid>>();

        public Tile(Cuboid bounds)
        {
            _guid = Guid.NewGuid();
            _bounds = bounds;
        }

        public Tile()
        {
            _guid = Guid.NewGuid();
        }

        /// <summary>
        /// Copies bounds, connectors and content spaces into new objects but not connector links,
        /// so the copy starts unlinked.
        /// </summary>
        public Tile(Tile origin, bool newGuid = false)
        {
            _guid = newGuid ? Guid.NewGuid() : origin._guid;

            Id = origin.Id;
            Variants = origin.Variants;
            ValidStartTile = origin.ValidStartTile;

            _bounds = new Cuboid(origin._bounds);
 
            foreach (var connector in origin.Connectors)
            {
                Connectors.Add(new Connector(connector, this));
            }

            foreach (var key in origin.ContentSpaces.Keys)
            {
                foreach (var value in origin.ContentSpaces[key])
                {
                    AddContentSpace(key, new Cuboid(value));
                }
            }
        }

        /// <summary>
        /// Adds a north-edge connector at X offest with the given width. As with every Add method,
        /// it is silently dropped if it lies outside the tile or intersects an existing connector.
        /// </summary>
        public void AddConnectorNorth(short offest, byte width, bool entrance = false)
        {
            CreateConnector(new Cuboid(offest, 0, 0, width, 0, 0), entrance);
        }

        /// <summary>
        /// East and south connectors take their position from Bounds, so bounds must be set before
        /// they are added.
        /// </summary>
        public void AddConnectorEast(short offest, byte width, bool entrance = false)
        {
            CreateConnector(new Cuboid(Bounds.XExpand, 0, offest, 0, 0, width), entrance);
        }

        public void AddConnectorSouth(short offest, byte width, bool entrance = false)
        {
            CreateConnector(new Cuboid(offest, 0, Bounds.ZExpand, width, 0, 0), entrance);
        }

        public void AddConnectorWest(short offest, byte width, bool entrance = false)
        {
            CreateConnector(new Cuboid(0, 0, offest, 0, 0, width), entrance);
        }

        public void AddConnector(Cuboid bounds, bool entrance)
        {
            CreateConnector(bounds, entrance);
        }

        private void CreateConnector(Cuboid bounds, bool entrance)
        {
            // Bounds must be set first; the parameterless constructor leaves it unset.
            if (Bounds.Contains(bounds, false) && !Connectors.Any(c => c.Bounds.Intersects(bounds)))
                _connectors.Add(new Connector(this, bounds, entrance));
        }

        /// <summary>
        /// Selects connectors at Z 0 that run along X; the other three side queries follow the same
        /// pattern on their own edges.
        /// </summary>
        public IEnumerable<Connector> GetConnectorsNorth()
        {
            return Connectors.Where(connector => connector.Bounds.Z == 0 && connector.Bounds.XExpand > 0);
        }

        public IEnumerable<Connector> GetConnectorsEast()
        {
            return Connectors.Where(connector => connector.Bounds.X == Bounds.XExpand && connector.Bounds.ZExpand > 0);
        }

        public IEnumerable<Connector> GetConnectorsSouth()
        {
            return Connectors.Where(connector => connector.Bounds.Z == Bounds.ZExpand && connector.Bounds.XExpand > 0);
        }

        public IEnumerable<Connector> GetConnectorsWest()
        {
            return Connectors.Where(connector => connector.Bounds.X == 0 && connector.Bounds.ZExpand > 0);
        }

        /// <summary>
        /// True only when target is this tile's own connector object, compared by reference, and
        /// lies on the north edge.
        /// </summary>
        public bool HasConnectorNorth(Connector target)
        {
            for (int i = 0; i < Connectors.Count; i++)
            {
                Connector connector = Connectors[i];

                if (
                    connector.Bounds.Z == 0 &&
                    connector.Bounds.XExpand > 0 &&
                    connector == target
                    )
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasConnectorEast(Connector target)
        {
            for (int i = 0; i < Connectors.Count; i++)
            {
                Connector connector = Connectors[i];

                if (
                    connector.Bounds.X == Bounds.XExpand &&
                    connector.Bounds.ZExpand > 0 &&
                    connector == target
                    )
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasConnectorSouth(Connector target)
        {
            for (int i = 0; i < Connectors.Count; i++)
            {
                Connector connector = Connectors[i];

                if (
                    connector.Bounds.Z == Bounds.ZExpand &&
                    connector.Bounds.XExpand > 0 &&
                    connector == target
                    )
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasConnectorWest(Connector target)
        {
            for (int i = 0; i < Connectors.Count; i++)
            {
                Connector connector = Connectors[i];

                if (
                    connector.Bounds.X == 0 &&
                    connector.Bounds.ZExpand > 0 &&
                    connector == target
                    )
                {
                    return true;
                }
            }

            return false;
        }

        public void AddContentSpace(object contentType, Cuboid space)
        {
            if(!ContentSpaces.ContainsKey(contentType))
                ContentSpaces.Add(contentType, new List<Cuboid>());

            ContentSpaces[contentType].Add(space);
        }

        public override int GetHashCode()
        {
            return _guid.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is Tile && ((Tile)obj)._guid.Equals(_guid);
        }

        /// <summary>
        /// Moves the tile back to X 0 and Z 0, keeping Y. Only this tile's side of each link is
        /// cleared, so connectors on other tiles still point here.
        /// </summary>
        public void Reset()
        {
            _bounds.X = 0;
            _bounds.Z = 0;

            foreach (var connector in Connectors)
            {
                connector.Disconnect();
            }
        }

        /// <summary>
        /// Returns the first own connector of the same size on the edge facing target. Own north
        /// pairs with a target whose Z is above 0, own east with a target at X 0, own south with
        /// one at Z 0, and own west with one at X above 0. Example: a width-2 target on a south
        /// edge (Z 4) matches an own north connector of width 2. With forceentrance only entrance
        /// connectors qualify; null means none fits.
        /// </summary>
        public Connector GetCompatibleConnector(Connector target, bool forceentrance = false)
        {
            for (int i = 0; i < _connectors.Count; i++)
            {
                var tileConnector = _connectors[i];
                
                if(
                    (!forceentrance || tileConnector.Entrance) && 
                    tileConnector.Bounds.XExpand == target.Bounds.XExpand &&
                    tileConnector.Bounds.YExpand == target.Bounds.YExpand &&
                    tileConnector.Bounds.ZExpand == target.Bounds.ZExpand &&
                    (
                        (tileConnector.Bounds.Z == 0 && tileConnector.Bounds.XExpand > 0 && target.Bounds.Z > 0) ||
                        (tileConnector.Bounds.X == Bounds.XExpand && tileConnector.Bounds.ZExpand > 0 && target.Bounds.X == 0) ||
                        (tileConnector.Bounds.Z == Bounds.ZExpand && tileConnector.Bounds.XExpand > 0 && target.Bounds.Z == 0) ||
                        (tileConnector.Bounds.X == 0 && tileConnector.Bounds.ZExpand > 0 && target.Bounds.X > 0)
                    )
                )
                {
                    return tileConnector;
                }
            }

            return null;
        }

        /// <summary>
        /// An opening on a tile edge, with Bounds local to Owner and a one-way Target link.
        /// </summary>
        public class Connector
        {
            public Cuboid Bounds { get; private set; }
            public bool Entrance { get; private set; }
            public Connector Target { get; private set; }
            public Tile Owner { get; private set; }

            public Connector(Tile owner, Cuboid bounds, bool entrance)
            {
                Owner = owner;
                Bounds = bounds;
                Entrance = entrance;
            }

            /// <summary>
            /// Copies bounds and entrance but leaves Target null.
            /// </summary>
            public Connector(Connector origin, Tile owner)
            {
                Owner = owner;
                Bounds = new Cuboid(origin.Bounds);
                Entrance = origin.Entrance;
            }

            /// <summary>
            /// Sets only this end; the partner must be connected separately.
            /// </summary>
            public void Connect(Connector target)
            {
                Target = target;
            }

            public void Disconnect()
            {
                Target = null;
            }

            /// <summary>
            /// Shifts the local bounds by the owner's position into level coordinates.
            /// </summary>
            public Cuboid GetAbsoluteBounds()
            {
                return new Cuboid(
                    Bounds.X + Owner.Bounds.X,
                    Bounds.Y + Owner.Bounds.Y,
                    Bounds.Z + Owner.Bounds.Z,
                    Bounds.XExpand,
                    Bounds.YExpand,
                    Bounds.ZExpand
                );
            }

            /// <summary>
            /// Hashes bounds only, which stays consistent with Equals.
            /// </summary>
            public override int GetHashCode()
            {
                return Bounds.GetHashCode();
            }

            /// <summary>
            /// Owner comparison goes through Tile.Equals, so a connector on a cloned tile equals
            /// the source connector with the same bounds; Level's copy constructor relies on this.
            /// </summary>
            public override bool Equals(object obj)
            {
                var otherConnector = obj as Connector;

                return otherConnector != null && Bounds.Equals(otherConnector.Bounds) && Owner.Equals(otherConnector.Owner);
            }
        }
    }
}
