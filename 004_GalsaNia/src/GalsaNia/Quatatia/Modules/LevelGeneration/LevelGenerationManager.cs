/*
 * Builds procedurally generated park levels and decorates the edges of the loaded terrain.
 * InitializeSelf reads a list of scene folders from Unity Resources, loads each folder's tile,
 * puzzle and spawn-point data, and sorts the tiles into plain, puzzle and spawn-point template
 * collections. GenerateLevel passes these templates to a Generator along with puzzle, villager and
 * random solvers, then shifts the result so no tile has a negative X or Z. When a park finishes
 * loading, OnNavigationLoaded stores the terrain in _terrain, classifies each ground-level
 * navigation node by which sides face empty space, and spawns rounded edge prefabs there.
 * OnParkSwitched later shows or hides those prefabs, and GenerateLevel and DummyTiles rely on
 * InitializeSelf having filled the templates first.
 */
namespace GalsaNia.Quatatia.Modules.LevelGeneration
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using System.Runtime.Serialization;
    using System.Linq;

    using GalsaNia.Core.Application;
    using GalsaNia.Core.Messages;
    using GalsaNia.Core.Service;
    using GalsaNia.Core.Util;
    using static GalsaNia.Core.WebServices.RemoteServices;
    using GalsaNia.LevelGenerator;
    using GalsaNia.LevelGenerator.Solver;
    using GalsaNia.TerrainCreation.Source;
    using GalsaNia.Quatatia.Modules.MiniGames.Puzzles;
    using GalsaNia.Quatatia.Modules.Mongo;
    using GalsaNia.Quatatia.Modules.Villagers;
    using GalsaNia.Quatatia.Park;
    using GalsaNia.Quatatia.Park.Messages;
    using GalsaNia.Quatatia.Terrain;
    using GalsaNia.Quatatia.Terrain.Messages;
    using GalsaNia.Quatatia.Terrain.Navigation;
    using GalsaNia.Quatatia.ValueObjects;

    using Resources = UnityEngine.Resources;
    using TextAsset = UnityEngine.TextAsset;
    using GameObject = UnityEngine.GameObject;
    using Vector3 = UnityEngine.Vector3;
    using Random = System.Random;
    using Object = UnityEngine.Object;
    using UnityEngine;

    /// <summary>
    /// The message bus passed to the constructor goes to the InitializableService base, and this
    /// class reaches it through the inherited _bus field, both for subscribing and for publishing
    /// in GenerateLevelStepwise.
    /// </summary>
    public class LevelGenerationManager : InitializableService, ILevelGenerationManager
    {
        public LevelGenerationManager(IMessageBus messageBus) : base(messageBus)
        {
            // Both subscriptions are made at construction, so border drawing and park switching
            // respond to messages whether or not InitializeSelf has run yet.
            _bus.Subscribe<CompleteParkHandledMessage>(OnNavigationLoaded);
            _bus.Subscribe<ParkSwitchedMessage>(OnParkSwitched);
        }

        /// <summary>
        /// Assigned only at the end of GenerateLevel, after coordinates have been normalised, so it
        /// stays null until the first level is generated.
        /// </summary>
        private Level _currentLevel;
        /// <summary>
        /// Fetched from the ServiceLocator in OnNavigationLoaded, and read by
        /// GetBorderTypeOfNavNode, which must therefore only run after that assignment.
        /// </summary>
        private ITerrain _terrain;
        /// <summary>
        /// Every edge and fill object spawned by DrawBorderTile is added here, so
        /// OnNavigationLoaded can destroy a previous set and OnParkSwitched can toggle the whole
        /// set; the list itself is created in InitializeSelf.
        /// </summary>
        private List<GameObject> _borderTiles;

        public Level CurrentLevel { get { return _currentLevel; } }

        /// <summary>
        /// Returns a fresh copy of every plain, puzzle and spawn-point template laid out on a flat
        /// grid, so all templates can be shown side by side; the templates themselves are not
        /// moved.
        /// </summary>
        public IEnumerable<Tile> DummyTiles
        {
            get
            {
                List<Tile> tiles = new List<Tile>();
                // The grid has a 20-unit pitch. x and z are shared by all three loops, so the
                // puzzle and spawn-point copies continue the same grid instead of starting again
                // at the origin.
                int x = 0, z = 0, offset = 20;

                foreach (Tile tile in _tileTemplates)
                {
                    // The second constructor argument is passed as false for each copy; the copy's
                    // Bounds are then overwritten, leaving the template's own Bounds untouched.
                    Tile dum = new Tile(tile, false);
                    dum.Bounds.X = x;
                    dum.Bounds.Z = z;
                    tiles.Add(dum);
                    x += offset;
                    // The wrap only happens after x passes 200. Copies land at x = 0, 20, ...,
                    // 200, which is 11 per row, and then x resets to 0 while z grows by 20.
                    if (x > 200) { x = 0; z += offset; }
                }

                foreach (Tile tile in _puzzleTileTemplates.Values)
                {
                    Tile dum = new Tile(tile, false);
                    dum.Bounds.X = x;
                    dum.Bounds.Z = z;
                    tiles.Add(dum);
                    x += offset;
                    if (x > 200) { x = 0; z += offset; }
                }

                foreach (Tile tile in _spawnPointTileTemplates.Values)
                {
                    Tile dum = new Tile(tile, false);
                    dum.Bounds.X = x;
                    dum.Bounds.Z = z;
                    tiles.Add(dum);
                    x += offset;
                    if (x > 200) { x = 0; z += offset; }
                }

                return tiles;
            }
        }

        protected override void InitializeSelf()
        {
            // scene_directory holds a serialized list of folder names under TerrainData. Each name
            // must have matching level_tiles, level_tiles_puzzles and level_tiles_spawn_points
            // assets, because every loaded asset's text is read without a null check.
            TextAsset scenes = Resources.Load<TextAsset>("TerrainData/scene_directory");
            List<string> sceneFiles = Converter.DeserializeObject<List<string>>(scenes.text);
            _borderTiles = new List<GameObject>();

            // These locals collect data from all scene folders before classification, so a puzzle
            // or spawn entry can match a tile defined in any folder.
            List<Tile> _tiles = new List<Tile>();
            List<PuzzleInfo> _puzzles = new List<PuzzleInfo>();
            List<SpawnPointInfo> _spawnPoints = new List<SpawnPointInfo>();

            foreach (string s in sceneFiles)
            {
                TextAsset tiles = Resources.Load<TextAsset>(string.Format("TerrainData/{0}/level_tiles", s));
                _tiles.AddRange(Converter.DeserializeObject<List<Tile>>(tiles.text));

                TextAsset puzzles = Resources.Load<TextAsset>(string.Format("TerrainData/{0}/level_tiles_puzzles", s));
                _puzzles.AddRange(Converter.DeserializeObject<List<PuzzleInfo>>(puzzles.text));

                TextAsset spawnPoints = Resources.Load<TextAsset>(string.Format("TerrainData/{0}/level_tiles_spawn_points", s));
                _spawnPoints.AddRange(Converter.DeserializeObject<List<SpawnPointInfo>>(spawnPoints.text));
            }

            // Each tile is matched by Id against the first puzzle entry and the first qualifying
            // spawn entry. A tile can land in both dictionaries, but it joins the plain template
            // pool only when it matches neither, so random filling never places puzzle or spawn
            // tiles.
            foreach (Tile tile in _tiles)
            {
                PuzzleInfo puzzle = _puzzles.FirstOrDefault(info => info.TileId == tile.Id);
                // Spawn entries whose Identifier is empty or "Any" are not treated as special, so
                // their tiles stay eligible for the plain pool unless a puzzle also claims them.
                SpawnPointInfo spawnPoint = _spawnPoints.FirstOrDefault(info => info.TileId == tile.Id && info.Identifier != string.Empty && info.Identifier != "Any");

                if (spawnPoint != null)
                {
                    // Dictionary.Add throws if an equal key is already present, for example when
                    // two tiles share an Id and FirstOrDefault returns the same info entry again.
                    _spawnPointTileTemplates.Add(spawnPoint, tile);
                }

                if (puzzle != null)
                {
                    _puzzleTileTemplates.Add(puzzle, tile);
                }
                else if (puzzle == null && spawnPoint == null)
                {
                    _tileTemplates.Add(tile);
                }
            }


            // Set only after every scene folder has loaded and classification has finished; an
            // exception anywhere above leaves the service uninitialised.
            IsInitializedSelf = true;
        }

        /// <summary>
        /// Only the three template collections are emptied. Spawned border objects and the current
        /// level are left as they are, so a re-initialisation reloads the templates from Resources.
        /// </summary>
        protected override void DeInitializeSelf()
        {
            _spawnPointTileTemplates.Clear();
            _puzzleTileTemplates.Clear();
            _tileTemplates.Clear();
        }

        /// <summary>
        /// Plain tiles with no puzzle or spawn role. GenerateLevel wraps them in the TilePool that
        /// the random solver draws from.
        /// </summary>
        private List<Tile> _tileTemplates = new List<Tile>();

        /// <summary>
        /// Keyed by the puzzle entry, so GenerateLevel can find a puzzle's tile by the PuzzleInfo
        /// Id listed in the park.
        /// </summary>
        private Dictionary<PuzzleInfo, Tile> _puzzleTileTemplates = new Dictionary<PuzzleInfo, Tile>();
        /// <summary>
        /// Keyed by the spawn entry, so GenerateLevel can find an Npc spawn tile by its Identifier
        /// matching a villager's TemplateId.
        /// </summary>
        private Dictionary<SpawnPointInfo, Tile> _spawnPointTileTemplates = new Dictionary<SpawnPointInfo, Tile>();

        #region Border Decoration

        /// <summary>
        /// Identifies which edge piece a node needs. Outer corners sit where two open sides meet,
        /// Inner corners sit where only a diagonal neighbour exists, and None means the node needs
        /// no decoration.
        /// </summary>
        public enum NavNodeBorderType
        {
            North, 
            East,
            EastSouthCorner,
            EastNorthCorner,
            InnerEastSouthCorner,
            InnerEastNorthCorner,
            South, 
            West, 
            WestNorthCorner, 
            WestSouthCorner,
            InnerWestSouthCorner,
            InnerWestNorthCorner,
            None
        }

        #region Border Check
        /// <summary>
        /// Checks are made in a fixed priority order: east, then west, then south, then north. The
        /// first side found open decides the result, so a node open on both east and west is always
        /// classified by its east side.
        /// </summary>
        private NavNodeBorderType GetBorderTypeOfNavNode(NavigationNode node)
        {
            bool _eastIsNull = true;

            //EAST
            for (int i = 0; i < 8; i++)
            {
                // i runs from 0 to 7, so this probes heights Y+2 down to Y-5 in the column at X+1.
                // The side counts as open only if no node of any type exists at any of those eight
                // heights.
                var tmpNode = _terrain.GetNavigationNode((short)(node.X + 1), (short)(node.Y + 2 - i), node.Z);

                _eastIsNull &= tmpNode == null;

                if (!_eastIsNull)
                {
                    break;
                }
            }

            if (_eastIsNull)
            {
                //SouthEast
                bool _innerEastSouthCorner = true;
                // The inner-corner probes check only the node's own height at the diagonal. Any
                // node found there, of any type, makes this an inner corner, and this test runs
                // before the outer-corner tests.
                var tmpNode = _terrain.GetNavigationNode((short)(node.X + 1), node.Y, (short)(node.Z - 1));
                _innerEastSouthCorner &= tmpNode != null;


                if (_innerEastSouthCorner)
                {
                    return NavNodeBorderType.InnerEastSouthCorner;
                }

                //NorthEast
                bool _innerEastNorthCorner = true;
                tmpNode = _terrain.GetNavigationNode((short)(node.X + 1), node.Y, (short)(node.Z + 1));
                _innerEastNorthCorner &= tmpNode != null;


                if (_innerEastNorthCorner)
                {
                    return NavNodeBorderType.InnerEastNorthCorner;
                }

                //NorthEast
                bool _eastNorthCorner = true;

                // Unlike the side scan, this loop counts a neighbour as absent when it exists but
                // is not Default, Grass or Water. Non-walkable nodes therefore do not block an
                // outer corner.
                for (int i = 0; i < 8; i++)
                {
                    tmpNode = _terrain.GetNavigationNode(node.X, (short)(node.Y + 2 - i), (short)(node.Z + 1));

                    _eastNorthCorner &= tmpNode == null || (tmpNode.Type != NavigationNodeType.Default
                                                            && tmpNode.Type != NavigationNodeType.Grass
                                                            && tmpNode.Type != NavigationNodeType.Water);

                    if (!_eastNorthCorner)
                    {
                        break;
                    }
                }

                if(_eastNorthCorner)
                    return NavNodeBorderType.EastNorthCorner;

                //SouthEast
                bool _eastSouthCorner = true;

                for (int i = 0; i < 8; i++)
                {
                    tmpNode = _terrain.GetNavigationNode(node.X, (short)(node.Y + 2 - i), (short)(node.Z - 1));

                    _eastSouthCorner &= tmpNode == null || (tmpNode.Type != NavigationNodeType.Default
                        && tmpNode.Type != NavigationNodeType.Grass
                        && tmpNode.Type != NavigationNodeType.Water);

                    if (!_eastSouthCorner)
                    {
                        break;
                    }
                }

                if (_eastSouthCorner)
                    return NavNodeBorderType.EastSouthCorner;

                // Reached when east is open but neither diagonal nor either north/south column
                // qualifies, so only a straight east edge is needed.
                return NavNodeBorderType.East;
            }

            // Mirrors the east branch using the X-1 column, so its results are only reached when
            // east is blocked.
            bool _westIsNull = true;

            //WEST
            for (int i = 0; i < 8; i++)
            {
                var tmpNode = _terrain.GetNavigationNode((short)(node.X - 1), (short)(node.Y + 2 - i), node.Z);

                _westIsNull &= tmpNode == null;

                if (!_westIsNull)
                {
                    break;
                }
            }

            if (_westIsNull)
            {
                //SouthWest
                bool _innerWestSouthCorner = true;
                var tmpNode = _terrain.GetNavigationNode((short)(node.X - 1), node.Y, (short)(node.Z - 1));
                _innerWestSouthCorner &= tmpNode != null;


                if (_innerWestSouthCorner)
                {
                    return NavNodeBorderType.InnerWestSouthCorner;
                }

                //NorthWest
                bool _innerWestNorthCorner = true;
                tmpNode = _terrain.GetNavigationNode((short)(node.X - 1), node.Y, (short)(node.Z + 1));
                _innerWestNorthCorner &= tmpNode != null;


                if (_innerWestNorthCorner)
                {
                    return NavNodeBorderType.InnerWestNorthCorner;
                }

                //NorthWest
                bool _westNorthCorner = true;

                for (int i = 0; i < 8; i++)
                {
                    tmpNode = _terrain.GetNavigationNode(node.X, (short)(node.Y + 2 - i), (short)(node.Z + 1));

                    _westNorthCorner &= tmpNode == null || (tmpNode.Type != NavigationNodeType.Default 
                                                            && tmpNode.Type != NavigationNodeType.Grass
                                                            && tmpNode.Type != NavigationNodeType.Water);

                    if (!_westNorthCorner)
                    {
                        break;
                    }
                }
                if (_westNorthCorner)
                    return NavNodeBorderType.WestNorthCorner;

                //SouthWest
                bool _westSouthCorner = true;

                for (int i = 0; i < 8; i++)
                {
                    tmpNode = _terrain.GetNavigationNode(node.X, (short)(node.Y + 2 - i), (short)(node.Z - 1));

                    _westSouthCorner &= tmpNode == null || (tmpNode.Type != NavigationNodeType.Default
                                                            && tmpNode.Type != NavigationNodeType.Grass
                                                            && tmpNode.Type != NavigationNodeType.Water);

                    if (!_westSouthCorner)
                    {
                        break;
                    }
                }

                if (_westSouthCorner)
                    return NavNodeBorderType.WestSouthCorner;

                return NavNodeBorderType.West;
            }

            // South needs the whole Z-1 column empty and both south diagonals empty at the node's
            // height. If either diagonal exists, the code falls through to the north check instead
            // of returning.
            bool _southIsNull = true;

            //SOUTH
            for (int i = 0; i < 8; i++)
            {
                var tmpNode = _terrain.GetNavigationNode(node.X, (short)(node.Y + 2 - i), (short)(node.Z - 1));

                _southIsNull &= tmpNode == null;

                if (!_southIsNull)
                {
                    break;
                }
            }

            if (_southIsNull)
            {
                //SouthEast
                var tmpNode = _terrain.GetNavigationNode((short)(node.X + 1), node.Y, (short)(node.Z - 1));

                //SouthWest
                if (tmpNode == null)
                {
                    tmpNode = _terrain.GetNavigationNode((short)(node.X - 1), node.Y, (short)(node.Z - 1));
                    if (tmpNode == null)
                    {
                        return NavNodeBorderType.South;
                    }
                }
            }

            // North follows the same rules as south with Z+1, and is reached only when east, west
            // and south did not return.
            bool _northIsNull = true;

            //NORTH
            for (int i = 0; i < 8; i++)
            {
                var tmpNode = _terrain.GetNavigationNode(node.X, (short)(node.Y + 2 - i), (short)(node.Z + 1));

                _northIsNull &= tmpNode == null;

                if (!_northIsNull)
                {
                    break;
                }
            }

            if (_northIsNull)
            {
                //NorthEast
                var tmpNode = _terrain.GetNavigationNode((short)(node.X + 1), node.Y, (short)(node.Z + 1));

                if (tmpNode == null)
                {
                    //NorthWest
                    tmpNode = _terrain.GetNavigationNode((short)(node.X - 1), node.Y, (short)(node.Z + 1));
                    if (tmpNode == null)
                    {
                        return NavNodeBorderType.North;
                    }
                }
            }

            // Returned for interior nodes and for nodes whose open side has a diagonal neighbour
            // that the south or north rule rejects.
            return NavNodeBorderType.None;
        }
        #endregion

        #region Draw Border Decoration
        /// <summary>
        /// Handles a completed park load by rebuilding the border decoration from the terrain's
        /// navigation nodes. Border objects spawned for one park are destroyed before the new set
        /// is drawn.
        /// </summary>
        private void OnNavigationLoaded(CompleteParkHandledMessage obj)
        {
            //Delete prev

            if (ServiceLocator.Instance.GetService<IInstanceManager>().IsMain)
                return;
            
            // Destroyed entries stay in the list. The later null checks in OnParkSwitched skip
            // them, because Unity reports destroyed objects as null.
            foreach (GameObject obs in _borderTiles)
            {
                GameObject.Destroy(obs);
            }

            _terrain = ServiceLocator.Instance.GetService<ITerrain>();
            // ToList takes a snapshot of the nodes, so the loop below works on a fixed set while
            // GetBorderTypeOfNavNode queries neighbours through _terrain.
            var navNodes = _terrain.GetNavigationNodes().ToList();

            // Number of fill pieces stacked under each edge piece; DrawBorderTile places them half
            // a unit apart, so 8 pieces reach 4 units down.
            int borderHeight = 8;

            float yOffset = 0;
            foreach (NavigationNode node in navNodes)
            {
                // && binds tighter than ||, so this accepts Default or Grass nodes at Y 0, or
                // Water nodes at Y -1. No other node is considered for decoration.
                if (node.Y == 0 && ((node.Type == NavigationNodeType.Default || node.Type == NavigationNodeType.Grass)) || (node.Type == NavigationNodeType.Water && node.Y == -1))
                {
                    // Water nodes sit one level lower, and their pieces are sunk a further half
                    // unit through yOffset; ground pieces use no offset.
                    if (node.Type == NavigationNodeType.Water)
                        yOffset = 0.5f;
                    else
                        yOffset = 0f;

                    // Pieces are placed one unit from the node's centre toward the open side. For
                    // example, East at centre (3, 0, 7) puts an edge at (4, 0, 7).
                    switch (GetBorderTypeOfNavNode(node))
                    {
                        case NavNodeBorderType.East:
                            DrawBorderTile(NavNodeBorderType.East, new Vector3(node.Center.x + 1f, node.Center.y, node.Center.z), borderHeight, yOffset);
                            break;
                
                        case NavNodeBorderType.EastNorthCorner:
                            // An outer corner gets a straight east piece beside the node and the
                            // corner piece diagonally ahead of it.
                            DrawBorderTile(NavNodeBorderType.East, new Vector3(node.Center.x + 1f, node.Center.y, node.Center.z), borderHeight, yOffset);
                            DrawBorderTile(NavNodeBorderType.EastNorthCorner, new Vector3(node.Center.x + 1f, node.Center.y, node.Center.z + 1f), borderHeight, yOffset);

                            // If the node to the north-west is also missing, the north side is
                            // open too, so a straight north piece is added to close the gap.
                            NavigationNode innerCornerNode = _terrain.GetNavigationNode((short)(node.X - 1), node.Y, (short)(node.Z + 1));
                            if (innerCornerNode == null)
                            {
                                DrawBorderTile(NavNodeBorderType.North, new Vector3(node.Center.x, node.Center.y, node.Center.z + 1f), borderHeight, yOffset);
                            }
                            break;
                
                        case NavNodeBorderType.EastSouthCorner:
                            DrawBorderTile(NavNodeBorderType.EastSouthCorner, new Vector3(node.Center.x + 1f, node.Center.y, node.Center.z - 1f), borderHeight, yOffset);
                            DrawBorderTile(NavNodeBorderType.East, new Vector3(node.Center.x + 1f, node.Center.y, node.Center.z), borderHeight, yOffset);

                            innerCornerNode = _terrain.GetNavigationNode((short)(node.X - 1), node.Y, (short)(node.Z - 1));
                            if (innerCornerNode == null)
                            {
                                DrawBorderTile(NavNodeBorderType.South, new Vector3(node.Center.x, node.Center.y, node.Center.z - 1f), borderHeight, yOffset);
                            }
                            break;

                        case NavNodeBorderType.InnerEastNorthCorner:
                            // The inner corner piece goes directly east. If the south neighbour at
                            // the same height is missing, the south edge and its outer corner are
                            // drawn here as well, because the classification stopped at the inner
                            // corner.
                            DrawBorderTile(NavNodeBorderType.InnerEastNorthCorner, new Vector3(node.Center.x + 1f, node.Center.y, node.Center.z), borderHeight, yOffset);

                            NavigationNode tmpNode = _terrain.GetNavigationNode(node.X, node.Y, (short)(node.Z - 1));

                            if (tmpNode == null)
                            {
                                DrawBorderTile(NavNodeBorderType.South, new Vector3(node.Center.x, node.Center.y, node.Center.z - 1f), borderHeight, yOffset);
                                DrawBorderTile(NavNodeBorderType.EastSouthCorner, new Vector3(node.Center.x + 1f, node.Center.y, node.Center.z - 1f), borderHeight, yOffset);
                            }
                            break;

                        case NavNodeBorderType.InnerEastSouthCorner:
                            // Mirror of the case above. A missing north neighbour adds the north
                            // edge and the north-east outer corner.
                            DrawBorderTile(NavNodeBorderType.InnerEastSouthCorner, new Vector3(node.Center.x + 1f, node.Center.y, node.Center.z), borderHeight, yOffset);

                            tmpNode = _terrain.GetNavigationNode(node.X, node.Y, (short)(node.Z + 1));

                            if (tmpNode == null)
                            {
                                DrawBorderTile(NavNodeBorderType.North, new Vector3(node.Center.x, node.Center.y, node.Center.z + 1f), borderHeight, yOffset);
                                DrawBorderTile(NavNodeBorderType.EastNorthCorner, new Vector3(node.Center.x + 1f, node.Center.y, node.Center.z + 1f), borderHeight, yOffset);
                            }
                            break;
                
                        case NavNodeBorderType.South:
                            DrawBorderTile(NavNodeBorderType.South, new Vector3(node.Center.x, node.Center.y, node.Center.z - 1f), borderHeight, yOffset);
                            break;
                
                        case NavNodeBorderType.North:
                            DrawBorderTile(NavNodeBorderType.North, new Vector3(node.Center.x, node.Center.y, node.Center.z + 1f), borderHeight, yOffset);
                            break;
                
                        case NavNodeBorderType.West:
                            DrawBorderTile(NavNodeBorderType.West, new Vector3(node.Center.x - 1f, node.Center.y, node.Center.z), borderHeight, yOffset);
                           break;
                
                        case NavNodeBorderType.WestNorthCorner:
                            DrawBorderTile(NavNodeBorderType.West, new Vector3(node.Center.x - 1f, node.Center.y, node.Center.z), borderHeight, yOffset);
                            DrawBorderTile(NavNodeBorderType.WestNorthCorner, new Vector3(node.Center.x - 1f, node.Center.y, node.Center.z + 1f), borderHeight, yOffset);

                            innerCornerNode = _terrain.GetNavigationNode((short)(node.X + 1), node.Y, (short)(node.Z + 1));

                            if (innerCornerNode == null)
                            {
                                DrawBorderTile(NavNodeBorderType.North, new Vector3(node.Center.x, node.Center.y, node.Center.z + 1f), borderHeight, yOffset);
                            }

                            break;
                
                        case NavNodeBorderType.WestSouthCorner:
                            DrawBorderTile(NavNodeBorderType.West, new Vector3(node.Center.x - 1f, node.Center.y, node.Center.z), borderHeight, yOffset);
                            DrawBorderTile(NavNodeBorderType.WestSouthCorner, new Vector3(node.Center.x - 1f, node.Center.y, node.Center.z - 1f), borderHeight, yOffset);

                            innerCornerNode = _terrain.GetNavigationNode((short)(node.X + 1), node.Y, (short)(node.Z - 1));

                            if (innerCornerNode == null)
                            {
                                DrawBorderTile(NavNodeBorderType.South, new Vector3(node.Center.x, node.Center.y, node.Center.z - 1f), borderHeight, yOffset);
                            }

                            break;

                        case NavNodeBorderType.InnerWestNorthCorner:
                            // The inner-west cases mirror the inner-east ones, placing the piece
                            // one unit west of the centre.
                            DrawBorderTile(NavNodeBorderType.InnerWestNorthCorner, new Vector3(node.Center.x - 1f, node.Center.y, node.Center.z), borderHeight, yOffset);

                            tmpNode = _terrain.GetNavigationNode(node.X, node.Y, (short)(node.Z - 1));

                            if (tmpNode == null)
                            {
                                DrawBorderTile(NavNodeBorderType.South, new Vector3(node.Center.x, node.Center.y, node.Center.z - 1f), borderHeight, yOffset);
                                DrawBorderTile(NavNodeBorderType.WestSouthCorner, new Vector3(node.Center.x - 1f, node.Center.y, node.Center.z - 1f), borderHeight, yOffset);
                            }
                            break;

                        case NavNodeBorderType.InnerWestSouthCorner:
                            DrawBorderTile(NavNodeBorderType.InnerWestSouthCorner, new Vector3(node.Center.x - 1f, node.Center.y, node.Center.z), borderHeight, yOffset);

                            tmpNode = _terrain.GetNavigationNode(node.X, node.Y, (short)(node.Z + 1));

                            if (tmpNode == null)
                            {
                                // Here the north-west corner is drawn first, and the straight
                                // north piece is added only if the north-east diagonal at the same
                                // height is also missing.
                                DrawBorderTile(NavNodeBorderType.WestNorthCorner, new Vector3(node.Center.x - 1f, node.Center.y, node.Center.z + 1f), borderHeight, yOffset);

                                tmpNode = _terrain.GetNavigationNode((short)(node.X + 1), node.Y, (short)(node.Z + 1));

                                if (tmpNode == null)
                                {
                                    DrawBorderTile(NavNodeBorderType.North, new Vector3(node.Center.x, node.Center.y, node.Center.z + 1f), borderHeight, yOffset);
                                }
                            }
                            break;
                    } 
                }
            }
        }

        /// <summary>
        /// Instantiates the edge prefab for one border type at coords and, for types that have one,
        /// a stack of height fill pieces beneath it. Every spawned object is recorded in
        /// _borderTiles.
        /// </summary>
        private void DrawBorderTile(NavNodeBorderType type, Vector3 coords, int height, float yOffset)
        {
            GameObject go = null;
            GameObject goFill = null;

            switch (type)
            {
                case NavNodeBorderType.East:
                    go = GameObject.Instantiate(Resources.Load<GameObject>("TerrainEdges/RoundedEdgeStraightEast"));
                    // goFill holds the prefab asset itself, not an instance; the fill loop
                    // instantiates it once per layer.
                    goFill = Resources.Load<GameObject>("TerrainEdges/RoundedEdgeStraightEastBottom");
                    break;

                case NavNodeBorderType.EastNorthCorner:
                    go = GameObject.Instantiate(Resources.Load<GameObject>("TerrainEdges/RoundedEdgeCornerNorthEast"));
                    goFill = Resources.Load<GameObject>("TerrainEdges/RoundedEdgeCornerNorthEastBottom");
                    break;

                case NavNodeBorderType.EastSouthCorner:
                    go = GameObject.Instantiate(Resources.Load<GameObject>("TerrainEdges/RoundedEdgeCornerSouthEast"));
                    goFill = Resources.Load<GameObject>("TerrainEdges/RoundedEdgeCornerSouthEastBottom");
                    break;

                // Inner corners have no Bottom prefab, so goFill stays null and no fill stack is
                // drawn under them.
                case NavNodeBorderType.InnerEastNorthCorner:
                    go = GameObject.Instantiate(Resources.Load<GameObject>("TerrainEdges/RoundedEdgeInnerCornerNorthEast"));
                    break;

                case NavNodeBorderType.InnerEastSouthCorner:
                    go = GameObject.Instantiate(Resources.Load<GameObject>("TerrainEdges/RoundedEdgeInnerCornerSouthEast"));
                    break;

                case NavNodeBorderType.InnerWestNorthCorner:
                    go = GameObject.Instantiate(Resources.Load<GameObject>("TerrainEdges/RoundedEdgeInnerCornerNorthWest"));
                    break;

                case NavNodeBorderType.InnerWestSouthCorner:
                    go = GameObject.Instantiate(Resources.Load<GameObject>("TerrainEdges/RoundedEdgeInnerCornerSouthWest"));
                    break;

                case NavNodeBorderType.North:
                    go = GameObject.Instantiate(Resources.Load<GameObject>("TerrainEdges/RoundedEdgeStraightNorth"));
                    goFill = Resources.Load<GameObject>("TerrainEdges/RoundedEdgeStraightNorthBottom");
                    break;

                case NavNodeBorderType.South:
                    go = GameObject.Instantiate(Resources.Load<GameObject>("TerrainEdges/RoundedEdgeStraightSouth"));
                    goFill = Resources.Load<GameObject>("TerrainEdges/RoundedEdgeStraightSouthBottom");
                    break;

                case NavNodeBorderType.West:
                    go = GameObject.Instantiate(Resources.Load<GameObject>("TerrainEdges/RoundedEdgeStraightWest"));
                    goFill = Resources.Load<GameObject>("TerrainEdges/RoundedEdgeStraightWestBottom");
                    break;

                case NavNodeBorderType.WestNorthCorner:
                    go = GameObject.Instantiate(Resources.Load<GameObject>("TerrainEdges/RoundedEdgeCornerNorthWest"));
                    goFill = Resources.Load<GameObject>("TerrainEdges/RoundedEdgeCornerNorthWestBottom");
                    break;

                case NavNodeBorderType.WestSouthCorner:
                    go = GameObject.Instantiate(Resources.Load<GameObject>("TerrainEdges/RoundedEdgeCornerSouthWest"));
                    goFill = Resources.Load<GameObject>("TerrainEdges/RoundedEdgeCornerSouthWestBottom");
                    break;

                // None returns before go is used, so nothing is spawned or recorded for it.
                case NavNodeBorderType.None:
                    return;
            }

            // The node's own height is discarded, so every piece is placed relative to y 0 and
            // shifted down only by yOffset.
            coords.y = 0;
            go.transform.position = new Vector3(coords.x, coords.y - yOffset, coords.z);
            _borderTiles.Add(go);

            if (goFill != null)
            {
                // Fill layer i sits i/2 below the edge. With height 8 and yOffset 0.5 for water,
                // layers land at y -1.0, -1.5, ..., -4.5.
                for (int i = 1; i <= height; i++)
                {
                    GameObject fillGo = GameObject.Instantiate(goFill);
                    fillGo.transform.position = new Vector3(coords.x, coords.y - i / 2f - yOffset, coords.z);
                    _borderTiles.Add(fillGo);
                }
            }
        }

        /// <summary>
        /// Borders are shown only when the newly active park is daily and are hidden otherwise.
        /// Objects are toggled rather than destroyed, so switching back needs no redraw.
        /// </summary>
        private void OnParkSwitched(ParkSwitchedMessage obj)
        {
            if (obj.New.IsDaily)
            {
                foreach (GameObject go in _borderTiles)
                {
                    if(go != null)
                        go.SetActive(true);
                }
            }
            else
            {
                foreach (GameObject go in _borderTiles)
                {
                    if(go != null)
                        go.SetActive(false);
                }
            }
        }
        #endregion

        #endregion
        #region Interface Methods



        /// <summary>
        /// Builds a new level deterministically from seed. Puzzle solvers are registered first,
        /// then the villager solver, and the random tile and content solvers last, and the result
        /// is stored in CurrentLevel with non-negative X and Z.
        /// </summary>
        public void GenerateLevel(int seed, LevelContentPool content, LevelGeneratorConfig config, VOPark park)
        {
            // The same seed drives the content shuffle and is passed to every solver created
            // below.
            Random random = new Random(seed);

            content.Shuffle(random);

            // Only plain templates go into the pool, so puzzle and spawn-point tiles appear only
            // through the dedicated solvers.
            TilePool tilePool = new TilePool(_tileTemplates);

            // park.MaxTiles is handed to the Generator as its tile limit; the last argument is
            // passed as false.
            Generator generator = new Generator(tilePool, content, park.MaxTiles, false);

            if (config.UsePuzzle && park.PuzzleToGenerate != null)
            {
                List<Tile> puzzletiles = new List<Tile>();
                List<string> notFoundPuzzleTiles = new List<string>();

                foreach (MongoId puzzleId in park.PuzzleToGenerate)
                {
                    // Puzzles are matched by PuzzleInfo.Id against the park's MongoId values. Ids
                    // with no template are collected rather than skipped, so all missing ones are
                    // reported together.
                    if (_puzzleTileTemplates.Any(pair => pair.Key.Id == puzzleId.Value))
                    {
                        puzzletiles.Add(_puzzleTileTemplates.First(pair => pair.Key.Id == puzzleId.Value).Value);
                    }
                    else
                    {
                        notFoundPuzzleTiles.Add(puzzleId.Value);
                    }
                }

                // The exception is thrown before any puzzle solver is added, so a single unknown
                // puzzle id stops generation entirely.
                if (notFoundPuzzleTiles.Count > 0)
                {
                    throw new TilesNotFoundException(string.Format("Couldn't puzzle tile(s): {0}", string.Join(", ", notFoundPuzzleTiles.ToArray())));
                }

                for (int i = 0; i < puzzletiles.Count; i++)
                {
                    Tile tile = puzzletiles[i];

                    if (tile != null)
                    {
                        // Each puzzle tile gets its own solver, each seeded identically and each
                        // given the full puzzle list alongside its own tile.
                        UseLevelTileSolver solver = new UseLevelTileSolver(seed, true);
                        generator.AddTileSolver(solver);

                        if (i == puzzletiles.Count - 1)
                        {
                            // Only the last puzzle tile receives the PutBehide content; both
                            // branches call AddTile with the same arguments.
                            solver.AddTile(tile, 0.2f, 0.8f, true, puzzletiles);

                            if (config.PutBehide != null)
                            {
                                BehindTileLevelContentSolver behindSolver = new BehindTileLevelContentSolver(seed);
                                generator.AddContentSolver(behindSolver);
                                foreach (ILevelContent content2 in config.PutBehide)
                                {
                                    // Each PutBehide content item is tied to the last puzzle tile
                                    // through a solver added before the random content solver.
                                    behindSolver.Add(content2, tile);
                                }
                            }
                        }
                        else
                        {
                            solver.AddTile(tile, 0.2f, 0.8f, true, puzzletiles);
                        }
                    }
                }
            }

            if (park.Villagers != null)
            {
                bool contentAdded = false;

                // A single solver is shared by all villagers and is added to the generator only
                // once a villager with a matching Npc spawn tile is found, so parks without
                // matches register no villager solver.
                UseLevelTileSolver solver = new UseLevelTileSolver(seed, false);

                foreach (VOVillager villager in park.Villagers)
                {
                    if (_spawnPointTileTemplates.Any(pair => EnumConverter<SpawnPointType>.Convert(pair.Key.Type) == SpawnPointType.Npc && pair.Key.Identifier == villager.TemplateId))
                    {
                        var tile = _spawnPointTileTemplates.FirstOrDefault(pair => EnumConverter<SpawnPointType>.Convert(pair.Key.Type) == SpawnPointType.Npc && pair.Key.Identifier == villager.TemplateId).Value;

                        if (tile != null)
                        {
                            if (!contentAdded)
                            {
                                generator.AddTileSolver(solver);
                                contentAdded = true;
                            }

                            // Villagers whose TemplateId matches no Npc spawn entry are skipped
                            // silently, unlike missing puzzles.
                            solver.AddTile(tile, 0.5f, 1f);
                        }
                    }

                }
            }

            // Added after the puzzle and villager solvers, so the random solvers come last in the
            // registration order.
            generator.AddTileSolver(new RandomLevelTileSolver(seed));
            generator.AddContentSolver(new RandomLevelContentSolver(seed));
            generator.Generate();

            _currentLevel = generator.Level;

            // The minimums start at 0, so only negative coordinates cause a shift. For tiles at X
            // -30 and 10, minX is -30 and they move to 0 and 40; if every tile is already
            // non-negative, nothing moves.
            int minX = 0, minZ = 0;
            foreach (Tile tile in _currentLevel.Tiles)
            {
                if (tile.Bounds.X < minX) { minX = tile.Bounds.X; }
                if (tile.Bounds.Z < minZ) { minZ = tile.Bounds.Z; }
            }

            foreach (Tile tile in _currentLevel.Tiles)
            {
                tile.Bounds.X -= minX;
                tile.Bounds.Z -= minZ;
            }

            // Content cuboids are shifted by the same amounts so they stay aligned with their
            // tiles.
            foreach (KeyValuePair<ILevelContent, Cuboid> cont in _currentLevel.Content)
            {
                cont.Value.X -= minX;
                cont.Value.Z -= minZ;
            }
        }

        /// <summary>
        /// Coroutine that loops forever: it advances the generator one step, waits three seconds,
        /// and republishes a load message for every tile placed so far.
        /// </summary>
        IEnumerator GenerateLevelStepwise(Generator generator)
        {
            while (true)
            {
                generator.GenerateStepByStep();
                
                yield return new UnityEngine.WaitForSeconds(3);
                
                bool destroyPrev = true;

                foreach (Tile tile in generator.Level.Tiles)
                {
                    // The Z position is negated for LevelInfo, and the name appended with "1" is
                    // taken as the tile's level name.
                    LevelInfo info = new LevelInfo() { Name = tile.Id + "1", PosX = tile.Bounds.X, PosY = tile.Bounds.Y, PosZ = -tile.Bounds.Z };

                    // Only the first message of each pass carries destroyPrev true, so the
                    // previous pass's tiles are cleared once and the rest of this pass is added on
                    // top.
                    _bus.Publish(new LoadLevelMessage(this, info, destroyPrev));

                    destroyPrev = false;
                }
            }
        }
        #endregion
        #region Helpers

        /// <summary>
        /// Thrown by GenerateLevel with the list of puzzle ids that have no template. It offers the
        /// usual exception constructors, including the serialization one.
        /// </summary>
        [Serializable]
        class TilesNotFoundException : Exception
        {
            public TilesNotFoundException()
            {
            }

            public TilesNotFoundException(string message) : base(message)
            {
            }

            public TilesNotFoundException(string message, Exception innerException) : base(message, innerException)
            {
            }

            protected TilesNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
        }

        #endregion
    }
}
