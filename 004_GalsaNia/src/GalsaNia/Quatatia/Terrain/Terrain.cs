/*
 * Loads terrain levels on request from the message bus and answers position queries against the
 * resulting navigation grid. Terrain subscribes in Start; a LoadLevelMessage either clones cached
 * geometry or reads a serialized World from Resources, builds its geometry and click colliders
 * under this object, and merges its offset navigation nodes into a map keyed by X then Z. Lookups
 * by coordinates, Cell, waypoint id, spawn type and click point all read that shared map and the
 * spawn list, and ClearTerrain empties both together with the cache. TerrainDebugger reads the
 * same map to draw gizmos filtered by a set of toggles.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain.Messages;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Quatatia.User;
using UnityEngine;
using System;

namespace GalsaNia.Quatatia.Terrain
{
    public class Terrain : MonoBehaviour, IClickableSceneObject, ITerrain
    {
        /// <summary>
        /// When false, LoadNavigation lets an incoming unblocked node replace one blocked node at
        /// the same X, Y and Z; when true, every node is appended with no such check.
        /// </summary>
        public bool AllowMultipleNodesOnPosition = false;
        private IMessageBus _bus;
        /// <summary>
        /// Outer key is node X, inner key node Z; each list holds the nodes of that column at their
        /// various Y values in insertion order, and that order decides which node a Y lookup
        /// returns first.
        /// </summary>
        private Dictionary<int, Dictionary<int, List<NavigationNode>>> _nodesByXbyZ = new Dictionary<int, Dictionary<int, List<NavigationNode>>>();
        /// <summary>
        /// Filled only by RegisterWaypoint; a repeated id overwrites the earlier node, and
        /// ClearTerrain empties it.
        /// </summary>
        private Dictionary<string, NavigationNode> _waypoints = new Dictionary<string, NavigationNode>();
        /// <summary>
        /// Every loaded node with a non-null SpawnPoint, in load order; the spawn lookups below
        /// return the first match in this order.
        /// </summary>
        private List<NavigationNode> _spawnPoints = new List<NavigationNode>();
        private List<LevelInfo> _currentLevels = new List<LevelInfo>();
        /// <summary>
        /// Keyed by level name; holds the World and the live geometry root of the first load so
        /// later loads of the same name can clone it.
        /// </summary>
        private Dictionary<string, LevelData> _levelCache = new Dictionary<string, LevelData>();

        public TerrainVisitTracker VisitTracker { get; private set; }

        public void Update()
        {
        }

        /// <summary>
        /// Resolved from the service locator on first use and then kept, so the bus service needs
        /// to exist only by the time Start or OnClicked first reads it.
        /// </summary>
        IMessageBus bus
        {
            get
            {
                if (_bus == null)
                {
                    _bus = ServiceLocator.Instance.GetService<IMessageBus>();
                }

                return _bus;
            }
        }

        public void Start()
        {
            // VisitTracker stays null until Start has run.
            VisitTracker = new TerrainVisitTracker(bus);
            bus.Subscribe<ResolveTerrainMaterialMessage>(OnResolveTerrainMaterial);
            bus.Subscribe<LoadLevelMessage>(OnLoadLevel);
            bus.Subscribe<DeInitializeApplicationMessage>(OnDeInitialize);
        }

        private void OnDeInitialize(DeInitializeApplicationMessage obj)
        {
            ClearTerrain();
        }

        /// <summary>
        /// Destroys every child object, which is the geometry and click-collider roots of all
        /// loaded levels, then empties the indexes; the cache must go too, because its Geometry
        /// entries are those same children and would be left pointing at destroyed objects.
        /// </summary>
        private void ClearTerrain()
        {
            foreach (Transform child in this.transform)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }

            _nodesByXbyZ.Clear();
            _waypoints.Clear();
            _levelCache.Clear();
            _spawnPoints.Clear();
        }

        /// <summary>
        /// Cache entry pairing a deserialized World with the geometry root built from it.
        /// </summary>
        private class LevelData
        {
            public World World;
            public GameObject Geometry;
        }

        private void OnLoadLevel(LoadLevelMessage msg)
        {
            LoadLevel(msg.Level, msg.DestroyOtherLevels);
        }

        /// <summary>
        /// The level is placed by moving its child roots to the level position; destroy clears all
        /// earlier levels first, otherwise the new nodes are merged into the existing map.
        /// </summary>
        private void LoadLevel(LevelInfo level, bool destroy)
        {
            // Keeps this object at the origin so the world position given to each child root
            // equals the level position.
            gameObject.transform.position = new Vector3(0, 0, 0);

            if (destroy)
            {
                ClearTerrain();
            }

            Vector3 offsetPos = new Vector3(level.PosX, level.PosY, level.PosZ);
            World world = null;
            // Reuses a cached level only when the level asks for caching and the name is already
            // present; this branch clones the geometry and reuses the World, while click colliders
            // and navigation are built only in the other branch.
            if (level.Cache && _levelCache.ContainsKey(level.Name))
            {
                world = _levelCache[level.Name].World;
                GameObject cachedGeometry = _levelCache[level.Name].Geometry;
                GameObject go = Instantiate(cachedGeometry);
                // Instantiate appends a suffix to the clone's name, so the original name is copied
                // back.
                go.name = cachedGeometry.name;
                go.transform.parent = transform;
                go.transform.position = offsetPos;
            }
            else
            {
                // Level data is read from a TextAsset named after the level under
                // Resources/TerrainData.
                TextAsset textAsset = Resources.Load<TextAsset>(string.Format("TerrainData/{0}", level.Name));
                using (IBinarySerializer ser = BinarySerializer.CreateSerializer(textAsset.bytes))
                {
                    world = ser.Read<World>();

                    GameObject geometryMain = new GameObject("geometry");
                    geometryMain.transform.parent = transform;

                    foreach (GameObject geometry in world.CreateGeometry())
                    {
                        geometry.transform.parent = geometryMain.transform;
                        // Shifts each piece by a thousandth of a unit on each axis and sets the
                        // ForceFog texture on the renderer's _FogTex property.
                        if (level.ForceShadow)
                        {
                            geometry.transform.localPosition += new Vector3(-0.001f, -0.001f, 0.001f);
                            Texture forceFogTexture = Resources.Load<Texture>("Textures/ForceFog");
                            MeshRenderer renderer = geometry.GetComponent<MeshRenderer>();
                            renderer.material.SetTexture("_FogTex", forceFogTexture);
                        }
                    }

                    geometryMain.transform.position = offsetPos;

                    GameObject go = new GameObject("clickColliders");
                    go.transform.parent = transform;

                    foreach (GameObject clickCollider in world.CreateClickColliders())
                    {
                        clickCollider.transform.parent = go.transform;
                    }

                    go.transform.position = offsetPos;

                    // Level offsets are cast to short before shifting node coordinates, so a
                    // fractional position is truncated toward zero for navigation, e.g. PosX 3.7
                    // shifts nodes by 3 while geometry sits at 3.7.
                    LoadNavigation(world.Navigation, (short)level.PosX, (short)level.PosY, (short)level.PosZ, !destroy);

                    // The name cannot already be a key here, because a cached level that was
                    // present took the first branch, so Add does not throw on a duplicate.
                    if (level.Cache)
                    {
                        LevelData ldata = new LevelData();
                        ldata.World = world;
                        ldata.Geometry = geometryMain;
                        _levelCache.Add(level.Name, ldata);
                    }
                }
            }


            // Published after both branches, so listeners get the World and the offsets whether it
            // came from the cache or from disk.
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new WorldLoadedMessage(this, world, destroy, level.PosX, level.PosY, level.PosZ));
        }
        /// <summary>
        /// Node Y counts half units, so the height is doubled before flooring: position (2.4, 1.3,
        /// 5.9) maps to node (2, 2, 5). If no node is there, null is stored under the id.
        /// </summary>
        public void RegisterWaypoint(string waypointId, Vector3 position)
        {
            _waypoints[waypointId] = GetNavigationNode((short)Mathf.Floor(position.x), (short)Mathf.Floor((position.y*2)), (short)Mathf.Floor(position.z));
        }

        public NavigationNode GetNavigationNodeForWaypoint(string waypointIdentifier)
        {
            if (_waypoints.ContainsKey(waypointIdentifier))
            {
                return _waypoints[waypointIdentifier];
            }

            return null;
        }

        /// <summary>
        /// Lazy iteration over the live map; changing the map while a caller is still enumerating
        /// makes the dictionary enumerator throw.
        /// </summary>
        public IEnumerable<NavigationNode> GetNavigationNodes()
        {
            foreach (var dict in _nodesByXbyZ.Values)
            {
                foreach (var nodelist in dict.Values)
                {
                    foreach(var node in nodelist)
                    yield return node;
                }
            }
        }

        /// <summary>
        /// Returns the live map, not a copy, so changes by the caller change this terrain's
        /// navigation.
        /// </summary>
        public Dictionary<int, Dictionary<int, List<NavigationNode>>> GetOrderedNavigationNodes()
        {
            return _nodesByXbyZ;
        }

        /// <summary>
        /// Replaces only the node map; the spawn list and waypoints keep referring to the nodes
        /// they already hold.
        /// </summary>
        public void SetNavigation(Dictionary<int, Dictionary<int, List<NavigationNode>>> nodes)
        {
            _nodesByXbyZ = nodes;
        }

        /// <summary>
        /// Each node is offset before its X and Z are read, so buckets use the shifted coordinates.
        /// </summary>
        public void LoadNavigation(IEnumerable<NavigationNode> navigationNodes, short offsetX, short offsetY, short offsetZ, bool refreshNeighbours)
        {
            foreach (NavigationNode node in navigationNodes)
            {
                node.Offset(offsetX, offsetY, offsetZ);
                if (!_nodesByXbyZ.ContainsKey(node.X))
                {
                    _nodesByXbyZ.Add(node.X, new Dictionary<int, List<NavigationNode>>());
                }
                if (!_nodesByXbyZ[node.X].ContainsKey(node.Z))
                {
                    _nodesByXbyZ[node.X].Add(node.Z, new List<NavigationNode>());
                }

                // Only the first blocked node at the same Y is removed, and only when the incoming
                // node is unblocked; in every other case the new node is added beside any existing
                // node at that Y.
                if (!AllowMultipleNodesOnPosition)
                {
                    NavigationNode worldNodeToRemove = null;
                    foreach (NavigationNode worldNode in _nodesByXbyZ[node.X][node.Z])
                    {
                        if (worldNode.Y == node.Y && worldNode.Blocked && !node.Blocked)
                        {
                            worldNodeToRemove = worldNode;
                            break;
                        }
                    }
                    if (worldNodeToRemove != null)
                    {
                        _nodesByXbyZ[node.X][node.Z].Remove(worldNodeToRemove);
                    }
                }

                _nodesByXbyZ[node.X][node.Z].Add(node);

                if (node.SpawnPoint != null)
                {
                    _spawnPoints.Add(node);
                }
            }
        }

        /// <summary>
        /// Neighbours are looked up against the whole map, so this needs to run after every level's
        /// nodes have been loaded for links across levels to be found.
        /// </summary>
        public void InitializeNavNodes()
        {
            foreach (var nodeXlist in _nodesByXbyZ.Values)
            {
                foreach (var nodeZList in nodeXlist.Values)
                {
                    foreach (var node in nodeZList)
                    {
                        node.FindNeighbours(_nodesByXbyZ);
                    }
                }
            }
        }

        private void OnResolveTerrainMaterial(ResolveTerrainMaterialMessage obj)
        {
            // Answers by writing the material into the message; Resources.Load yields null when no
            // asset of that name exists under TerrainMaterials.
            obj.Material = (Material)Resources.Load(string.Format("TerrainMaterials/{0}", obj.MaterialName));
        }

        /// <summary>
        /// Returns the live column list, or null when X or Z has no bucket.
        /// </summary>
        public List<NavigationNode> GetNavigationNodesForXZ(short x, short z)
        {
            if (!_nodesByXbyZ.ContainsKey(x))
            {
                return null;
            }

            if (!_nodesByXbyZ[x].ContainsKey(z))
            {
                return null;
            }

            return _nodesByXbyZ[x][z];
        }

        public NavigationNode GetNavigationNode(short x, short y, short z)
        {
            return GetNavigationNode(x, y, z, false);
        }

        /// <summary>
        /// Searches the column for an exact Y first; with slopeTolerance it then tries Y+1 and only
        /// after that Y-1. For y = 5 the order is 5, 6, 4, and in each pass the first node in list
        /// order wins.
        /// </summary>
        public NavigationNode GetNavigationNode(short x, short y, short z, bool slopeTolerance)
        {
            List<NavigationNode> nodes = GetNavigationNodesForXZ(x, z);
            if (nodes != null)
            {
                for(int i = 0; i < nodes.Count; i++)
                {
                    if (nodes[i].Y == y)
                    {
                        return nodes[i];
                    }
                }

                if (slopeTolerance)
                {
                    for (int i = 0; i < nodes.Count; i++)
                    {
                        if (nodes[i].Y == y+1)
                        {
                            return nodes[i];
                        }
                    }

                    for (int i = 0; i < nodes.Count; i++)
                    {
                        if (nodes[i].Y == y - 1)
                        {
                            return nodes[i];
                        }
                    }
                }
            }

            return null;
        }

        public NavigationNode GetNavigationNode(Cell cell)
        {
            return GetNavigationNode(cell, false);
        }

        public NavigationNode GetNavigationNode(Cell cell, bool slopeTolerance)
        {
            return GetNavigationNode(cell, slopeTolerance, false);
        }

        /// <summary>
        /// Cell axes are remapped: Cell.Z becomes node Y and -Cell.Y - 1 becomes node Z, so cell (X
        /// 3, Y 2, Z 4) looks up node (3, 4, -3). With slopeTolerance, a missing or blocked result
        /// is retried one node-Y step lower and then one step higher.
        /// </summary>
        public NavigationNode GetNavigationNode(Cell cell, bool slopeTolerance = true, bool useOnlyNavigationToCheckIfIsValidNavigationNode = false)
        {
            NavigationNode node = GetNavigationNode((short)cell.X, (short)cell.Z, (short)(-cell.Y - 1));

            if (slopeTolerance)
            {
                if (node == null || IsBlocked(node, useOnlyNavigationToCheckIfIsValidNavigationNode))
                {
                    // The lower candidate replaces the current result when there was none, or when
                    // the current one is blocked and the candidate is not.
                    NavigationNode nodeSlopeTolerance = GetNavigationNode((short)cell.X, (short)(cell.Z - 1), (short)(-cell.Y - 1));
                    if (nodeSlopeTolerance != null)
                    {
                        if ((node != null && IsBlocked(node, useOnlyNavigationToCheckIfIsValidNavigationNode) && !IsBlocked(nodeSlopeTolerance, useOnlyNavigationToCheckIfIsValidNavigationNode)) || node == null)
                        {
                            node = nodeSlopeTolerance;
                        }
                    }
                }
                if (node == null || IsBlocked(node, useOnlyNavigationToCheckIfIsValidNavigationNode))
                {
                    // The higher candidate replaces a missing or blocked result whether or not the
                    // candidate itself is blocked.
                    NavigationNode nodeSlopeTolerance = GetNavigationNode((short)cell.X, (short)(cell.Z + 1), (short)(-cell.Y - 1));
                    if (nodeSlopeTolerance != null)
                    {
                        if (nodeSlopeTolerance != null)
                        {
                            if ((node != null && IsBlocked(node, useOnlyNavigationToCheckIfIsValidNavigationNode)) || node == null)
                            {
                                node = nodeSlopeTolerance;
                            }
                        }
                    }
                }
            }

            return node;
        }

        /// <summary>
        /// Selects which blocked flag counts: BlockedInNavigation when the navigation-only check is
        /// requested, otherwise Blocked.
        /// </summary>
        private static bool IsBlocked(NavigationNode node, bool useOnlyNavigation)
        {
            return useOnlyNavigation ? node.BlockedInNavigation : node.Blocked;
        }

        public IEnumerable<NavigationNode> GetSpawnPointNavigationNodes()
        {
            return _spawnPoints;
        }

        /// <summary>
        /// A PlayerMovieSpawn request is served by the PlayerHouse spawn when the user's advisor is
        /// unlocked and the current instance is not daily; otherwise the requested type is used.
        /// Returns null when no spawn of that type exists.
        /// </summary>
        public NavigationNode GetSpawnPoint(SpawnPointType type)
        {
            var instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
            var typeToResolve = type == SpawnPointType.PlayerMovieSpawn && ServiceLocator.Instance.GetService<IUserManager>().User.Advisor.Unlocked && !instanceManager.Current.IsDaily ? SpawnPointType.PlayerHouse : type;

            return _spawnPoints.FirstOrDefault(node => node.SpawnPoint.Type == typeToResolve);
        }

        /// <summary>
        /// Both type and name must match; the first such spawn in load order is returned, or null.
        /// </summary>
        public NavigationNode GetSpawnPointByName(string name, SpawnPointType type)
        {
            return _spawnPoints.FirstOrDefault(each => each.SpawnPoint.Type == type && each.SpawnPoint.SpawnPointName == name);
        }

        /// <summary>
        /// Deferred query over the live list, so it reflects spawns loaded after it was created.
        /// </summary>
        public IEnumerable<NavigationNode> GetSpawnPointsOfType(SpawnPointType type)
        {
            return _spawnPoints.Where(e => e.SpawnPoint.Type == type);
        }


        /// <summary>
        /// Tries the doubled, floored click height and then one half unit above it: a hit at y 0.7
        /// tries node Y 1, then 2. A found node receives the click, and a path-goal particle effect
        /// is published at its center.
        /// </summary>
        public void OnClicked(Vector3 point, Vector3 normal)
        {
            NavigationNode node = GetNavigationNode((short)Math.Floor(point.x), (short)Math.Floor(point.y*2), (short)Math.Floor(point.z)) ??
                GetNavigationNode((short)Math.Floor(point.x), (short)(Math.Floor(point.y * 2)+1), (short)Math.Floor(point.z));
            if(node != null)
            {
                node.OnClicked();
                ParticleVisualEffect effect = new ParticleVisualEffect(node.Center, Vector3.zero, "PathGoalSetEffect", null);
                bus.Publish(new EffectMessage(this,effect));
            }
        }
    }

    /// <summary>
    /// Editor helper that draws navigation gizmos for the terrain, controlled by the debug option
    /// toggles.
    /// </summary>
    public class TerrainDebugger : MonoBehaviour
    {
        /// <summary>
        /// Prefers the terrain registered as the ITerrain service; before that service is available
        /// it falls back to searching the scene for a Terrain.
        /// </summary>
        public Terrain MyTerrain
        {
            get
            {
                if (_terrainService.Ensured)
                {
                    return _terrainService.Service as Terrain;
                }
                return FindObjectOfType<Terrain>();

            }
        }

        private EnsuredService<ITerrain> _terrainService = new EnsuredService<ITerrain>();

        /// <summary>
        /// Nodes, NodesHighlightBlocked, Neighbours, SpawnPoints, Slopes, Text and Repell each draw
        /// something; LimitToRect and LimitHeight only filter which nodes are drawn.
        /// </summary>
        private enum TerrainDebugOption
        {
            Nodes,
            NodesHighlightBlocked,
            Neighbours,
            SpawnPoints,
            FilterNeighbours,
            Slopes,
            LimitToRect,
            LimitHeight,
            Repell,
            Text,
        }
        private bool _lastWireframeHideState = false;
        /// <summary>
        /// Acts only when the value differs from the last one and a terrain exists; the new value
        /// is recorded in either case.
        /// </summary>
        private bool _wireframeState
        {
            set
            {
                if ((value != _lastWireframeHideState) && (MyTerrain != null))
                {
                    Renderer[] renderers = MyTerrain.GetComponentsInChildren<Renderer>(true);
                    foreach (var renderer in renderers)
                    {
                    }
                }
                _lastWireframeHideState = value;
            }
        }
        /// <summary>
        /// Chooses whether gizmos are drawn from OnDrawGizmos at all times or only from
        /// OnDrawGizmosSelected.
        /// </summary>
        public enum GizmoType
        {
            OnSelected,
            OnAlways,
        }
        public GizmoType GizmoDrawing = GizmoType.OnSelected;

        GUIStyle textStyle = new GUIStyle();

        /// <summary>
        /// Compared against node X and Z; at its default zero size no point lies inside, so turning
        /// on LimitToRect without setting it hides every node.
        /// </summary>
        Rect _limitRect = new Rect(0, 0, 0, 0);

        [HideInInspector]
        List<int> _heightLimits = new List<int>();

        public float blockedNodeHighlight = 1f;
        /// <summary>
        /// With none, every neighbour link is drawn; any other value draws only the link to the
        /// matching directional neighbour.
        /// </summary>
        NavigationNode.NeighbourDirection _neighbourDirectionFilter = NavigationNode.NeighbourDirection.none;

        Dictionary<TerrainDebugOption, bool> _debugOptions = new Dictionary<TerrainDebugOption, bool>();
        /// <summary>
        /// Seeds every option with false so the dictionary indexer never meets a missing key.
        /// </summary>
        public TerrainDebugger()
        {
            _debugOptions = new Dictionary<TerrainDebugOption, bool>();
            foreach (TerrainDebugOption option in System.Enum.GetValues(typeof(TerrainDebugOption)))
            {
                _debugOptions.Add(option, false);
            }
        }
        public void Awake()
        {
            textStyle.normal.textColor = Color.white;
        }

        /// <summary>
        /// Both filters run first, then each enabled layer is drawn in a fixed order, so later
        /// spheres and cubes overdraw earlier ones at the same center.
        /// </summary>
        private void PlotNode(NavigationNode node)
        {
            if (_debugOptions[TerrainDebugOption.LimitToRect])
            {
                if (!NodeInRect(node))
                {
                    return;
                }
            }
            if (_debugOptions[TerrainDebugOption.LimitHeight])
            {
                if (!NodeFitsHeight(node))
                {
                    return;
                }
            }

            if (_debugOptions[TerrainDebugOption.Slopes])
            {
                if (node.IsSlope)
                {
                    PlotSlope(node);
                }
            }
            if (_debugOptions[TerrainDebugOption.Nodes])
            {
                Gizmos.color = node.Blocked ? Color.red : Color.green;
                Gizmos.DrawSphere(node.Center, 0.1f);
            }
            if (_debugOptions[TerrainDebugOption.NodesHighlightBlocked])
            {
                if (node.Blocked)
                {
                    Gizmos.color = node.BlockedExternal ? Color.magenta : Color.red;
                    Gizmos.DrawSphere(node.Center, 1f);
                }
            }
            if (_debugOptions[TerrainDebugOption.Neighbours])
            {
                PlotNeighbours(node);
            }
            if (_debugOptions[TerrainDebugOption.SpawnPoints])
            {
                if (node.SpawnPoint != null)
                {
                    Gizmos.color = Color.yellow;
                    Gizmos.DrawSphere(node.Center, 0.4f);
                }
            }
            if (_debugOptions[TerrainDebugOption.Text])
            {
                PlotText(node);
            }
            if (_debugOptions[TerrainDebugOption.Repell])
            {
                PlotRepell(node);
            }
        }

        /// <summary>
        /// The three checks overdraw one cube, so a node matching more than one shows the last
        /// matching color: white over blue over black.
        /// </summary>
        private void PlotRepell(NavigationNode node)
        {
            if (node.IsRepelling(1))
            {
                Gizmos.color = Color.black;
                Gizmos.DrawCube(node.Center, new Vector3(.5f, .5f, .5f));
            }
            if (node.IsRepelling(2))
            {
                Gizmos.color = Color.blue;
                Gizmos.DrawCube(node.Center, new Vector3(.5f, .5f, .5f));
            }
            if (node.IsRepelling(4))
            {
                Gizmos.color = Color.white;
                Gizmos.DrawCube(node.Center, new Vector3(.5f, .5f, .5f));
            }
        }

        /// <summary>
        /// Collects the name of each RepellentFlag the node repels, on its own line, when Repell is
        /// also on.
        /// </summary>
        private void PlotText(NavigationNode node)
        {
            string text = string.Empty;
            if (_debugOptions[TerrainDebugOption.Repell])
            {
                foreach (RepellentFlag flag in System.Enum.GetValues(typeof(RepellentFlag)))
                {
                    if (node.IsRepelling((short)flag))
                    {
                        text += "\n" + flag.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Draws blue lines from the node to each neighbour that passes the direction filter.
        /// </summary>
        private void PlotNeighbours(NavigationNode node)
        {
            bool plot = false;
            foreach (NavigationNode neighbour in node.Neighbours)
            {
                if (_neighbourDirectionFilter == NavigationNode.NeighbourDirection.none)
                {
                    plot = true;
                }
                else
                {
                    switch (_neighbourDirectionFilter)
                    {
                        case (NavigationNode.NeighbourDirection.backward):
                            plot = (neighbour == node.Bwd);
                            break;
                        case (NavigationNode.NeighbourDirection.forward):
                            plot = (neighbour == node.Fwd);
                            break;
                        case (NavigationNode.NeighbourDirection.left):
                            plot = (neighbour == node.Left);
                            break;
                        case (NavigationNode.NeighbourDirection.right):
                            plot = (neighbour == node.Right);
                            break;
                    }
                }
                if (plot)
                {
                    Gizmos.color = Color.blue;
                    Gizmos.DrawLine(node.Center, neighbour.Center);
                }
            }
        }

        private void PlotSlope(NavigationNode node)
        {
            Gizmos.color = Color.cyan;
            // Draws the slope vector from the node center, then a one-unit vertical tick at its
            // end.
            Gizmos.DrawLine(node.Center, node.Center + node.Slope);
            Gizmos.DrawLine(node.Center + node.Slope, node.Center + node.Slope + new Vector3(0, 1, 0));
        }

        /// <summary>
        /// Draws on every gizmo pass only when GizmoDrawing is OnAlways.
        /// </summary>
        public void OnDrawGizmos()
        {
            if (GizmoDrawing == GizmoType.OnAlways)
            {
                DrawMyGizmos();
            }
        }

        /// <summary>
        /// Draws only while the object is selected, and only when GizmoDrawing is OnSelected.
        /// </summary>
        public void OnDrawGizmosSelected()
        {
            if (GizmoDrawing == GizmoType.OnSelected)
            {
                DrawMyGizmos();
            }
        }

        public void DrawMyGizmos()
        {
            if (MyTerrain != null)
            {
                if (DrawGizmos())
                {
                    Dictionary<int, Dictionary<int, List<NavigationNode>>> nodesByXByZ = MyTerrain.GetOrderedNavigationNodes();
                    foreach (var nodesByZ in nodesByXByZ.Values)
                    {
                        foreach (var nodes in nodesByZ.Values)
                        {
                            foreach (var node in nodes)
                            {
                                Camera cam = Camera.current;
                                bool inView = false;
                                if (cam != null)
                                {
                                    Vector2 viewportPos = cam.WorldToViewportPoint(node.Center);
                                    // Accepts viewport positions from -0.1 to 1.1, a tenth of a
                                    // screen beyond each edge: x 1.05 is drawn, x 1.2 is skipped.
                                    // With no current camera nothing is drawn.
                                    inView = (viewportPos.x > -0.1f && viewportPos.x < 1.1 && viewportPos.y > -0.1f && viewportPos.y < 1.1f);
                                }
                                if (inView)
                                {
                                    PlotNode(node);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when any option that draws is on; the filter-only options cannot start a pass
        /// alone.
        /// </summary>
        private bool DrawGizmos()
        {
            return _debugOptions[TerrainDebugOption.Nodes] || _debugOptions[TerrainDebugOption.NodesHighlightBlocked] || _debugOptions[TerrainDebugOption.Neighbours] || _debugOptions[TerrainDebugOption.SpawnPoints] || _debugOptions[TerrainDebugOption.Slopes] || _debugOptions[TerrainDebugOption.Repell] || _debugOptions[TerrainDebugOption.Text];
        }

        private bool NodeInRect(NavigationNode node)
        {
            // X and Z are used as the 2D point, so the rect is a top-down area of grid
            // coordinates.
            Vector2 nodeVector2 = new Vector2(node.X, node.Z);
            return _limitRect.Contains(nodeVector2);
        }

        private bool NodeFitsHeight(NavigationNode node)
        {
            if (_heightLimits.Count == 0)
            {
                return true;
            }
            else
            {
                return _heightLimits.Contains(node.Y);
            }
        }
    }
}
