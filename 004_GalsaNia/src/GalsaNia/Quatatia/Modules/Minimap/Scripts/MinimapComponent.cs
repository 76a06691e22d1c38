/*
 * Renders a top-down minimap of the navigation grid into a Texture2D shown by the RawImage on the
 * same object, then paints scenery and game entities over it. LoadMap keeps only the highest node
 * of each X/Z column, stores the bounds and height range in shared fields, picks a node size that
 * fits the texture limit and initializes the fog of war and overlay. Create then allocates the
 * texture and starts a coroutine that paints the terrain in time-sliced batches, followed by atmo
 * objects and entities. Initialize must run before drawing, since Create needs the cached RawImage
 * and the color table. Zoom scales the image transform within ZoomBounds, and SnapToPosition
 * shifts the panel inside its parent ScrollRect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using GalsaNia.Core;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;

using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Atmo;
using Logger = GalsaNia.Core.Utils.Logger;

namespace GalsaNia.Quatatia.Modules.Minimap.Scripts
{
    [RequireComponent(typeof(RawImage))]
    public class MinimapComponent : MonoBehaviour
    {

        /// <summary>
        /// Upper limit in pixels for either texture side; when PreferredNodesize would exceed it,
        /// InitializeDimensionsAndPropagate shrinks Nodesize.
        /// </summary>
        public int MAX_TEXTURE_DIMENSION = 1024;
        /// <summary>
        /// Pixel side length of one navigation node on the texture; every position-to-pixel
        /// conversion scales by it, so it must be computed before drawing.
        /// </summary>
        public int Nodesize { get; private set; }

        /// <summary>
        /// Lowest X column the ordered loader draws; columns with negative X are skipped and minX
        /// is clamped to this value.
        /// </summary>
        const int MINIMUM_LEFT_BORDER = 0;

        /// <summary>
        /// After Initialize this refers to the shared static _staticColors table rather than a
        /// copy; it is null after DeInitialize.
        /// </summary>
        Dictionary<NavigationNodeType, Color> _colorForNavigationNode;

        RawImage _myCanvas;
        Texture2D _myTexture;

        public FogOfWar FogOfWar;
        public MinimapOverlay Overlay;
        public Button ZoomInButton;
        public Button ZoomOutButton;
        public Slider ZoomSlider;
        public bool RedrawStatics;
        public float StartZoom = 3;
        public bool DrawBorders = true;
        public bool DrawMap = true;
        public int PreferredNodesize = 10;
        /// <summary>
        /// x is the smallest and y the largest allowed zoom; the currentZoom setter clamps to these
        /// and disables the button whose direction has reached its end.
        /// </summary>
        public Vector2 ZoomBounds = new Vector2(1.5f, 3);
        public float ZoomStep = 0.1f;
        /// <summary>
        /// Brightness change per height level below the map's highest level; see GetColorForNode.
        /// </summary>
        public float ColorAdjustmentPerHeight = 0.01f;

        public string[] EntitiesToDraw = new string[] {GameEntityTypeStone.BUILDINGS,
                                                       GameEntityTypeStone.ENCLOSURES,
														GameEntityTypeStone.CONTAINERS };
        public AtmoObjectVisualType[] AtmoTypesToDraw = new AtmoObjectVisualType[] { AtmoObjectVisualType.Bush,
                                               AtmoObjectVisualType.Flower,
                                               AtmoObjectVisualType.Tree};
        public ParkType[] MapsWithoutFOW = new ParkType[] { ParkType.Tutorial01 };
        /// <summary>
        /// Time budget per frame for the terrain loop in CreationCoroutine; once it is exceeded,
        /// the batch is flushed to the texture and the coroutine yields a frame.
        /// </summary>
        public int MillisecondsForDrawing;
        public Color EmtpyNodeColor = new Color(0.2823529f, 0.3254902f, 0.2666667f);
        /// <summary>
        /// PixelArray writes into a Color array that is pushed to the texture in bulk; SinglePixels
        /// writes each pixel straight to the texture.
        /// </summary>
        public DrawingType HowToDraw = DrawingType.PixelArray;
        public enum DrawingType { PixelArray, SinglePixels };
        static Color walkableNode = new Color(0.5686275f, 1f, 0.1529412f);
        static Color waterNode = new Color(0f, 0.5254902f, 0.827451f);
        static Color stoneNode = new Color(0.7058824f, 0.7058824f, 0.7058824f);
        static Color soilNode = new Color(0.6039216f, 0.2666667f, 0.2666667f);
        static Dictionary<NavigationNodeType, Color> _staticColors = new Dictionary<NavigationNodeType, Color>() {
            { NavigationNodeType.Water, waterNode },
            { NavigationNodeType.Default, walkableNode },
            { NavigationNodeType.Path, walkableNode },
            { NavigationNodeType.Soil, soilNode},
            { NavigationNodeType.Stone, stoneNode },
            { NavigationNodeType.Ground, walkableNode }
        };

        /// <summary>
        /// Colors by entity type; types listed in EntitiesToDraw that have no entry here are drawn
        /// magenta.
        /// </summary>
        static Dictionary<GameEntityType, Color> _staticGameEntityColors = new Dictionary<GameEntityType, Color>() {
            { GameEntityTypeStone.BUILDINGS, new Color(0.5333334f, 0.1490196f, 0.5960785f) },
            { GameEntityTypeStone.CONTAINERS, new Color(1f, 1f, 0.1490196f) },
            { GameEntityTypeStone.ENCLOSURES, new Color(0.5568628f, 0.8313726f, 0.6941177f)},
            { GameEntityTypeStone.MATERIAL_SUPPLIER, Color.red}
        };

        static Dictionary<AtmoObjectVisualType, Color> _staticAtmoObjectColors = new Dictionary<AtmoObjectVisualType, Color>() {
            { AtmoObjectVisualType.Flower, new Color(0.2627451f, 0.5215687f, 0.2313726f) },
            { AtmoObjectVisualType.Bush, new Color(0.2627451f, 0.5215687f, 0.2313726f) },
            { AtmoObjectVisualType.Tree, new Color(0.2627451f, 0.5215687f, 0.2313726f) },
        };

        /// <summary>
        /// Rounds the world position up to its node column, subtracts the map origin and one, then
        /// scales: with x 12.3, minX 4 and Nodesize 6, ceil gives 13, 13 - 4 - 1 = 8, so x becomes
        /// 48.
        /// </summary>
        public Vector2 GetPositionOnMinimap(Vector3 position)
        {
            return new Vector2((float)(Math.Ceiling(position.x) - _dimensions.x - 1) * Nodesize, (float)(Math.Ceiling(position.z) - _dimensions.y - 1) * Nodesize);
        }

        public Vector2 GetPositionOnMinimap(NavigationNode node)
        {
            // Uses the same origin as GetNodeDimensions, so the result is the lower-left pixel of
            // the node's square.
            return new Vector2((node.X - _dimensions.x) * Nodesize, (node.Z - _dimensions.y) * Nodesize);
        }

        public Vector2 GetPositionOnMinimap(Cell cell)
        {
            NavigationNode node = ServiceLocator.Instance.GetService<ITerrain>()
                .GetNavigationNode(cell, useOnlyNavigationToCheckIfIsValidNavigationNode: true);

            // When the terrain service finds no node for the cell, Vector2.zero is returned, which
            // is the texture's origin corner.
            return node != null ? GetPositionOnMinimap(node) : Vector2.zero;
        }

        #region ZOOM
        /// <summary>
        /// Backing value that SetZoom reads for the transform scale; write only through currentZoom
        /// so that the clamp and the button states stay consistent.
        /// </summary>
        float _currentZoom;
        float currentZoom
        {
            get
            {
                return _currentZoom;
            }

            set
            {
                // Both buttons are re-enabled first so that a button disabled at a bound becomes
                // usable again once the zoom moves away from that bound.
                ZoomInButton.interactable = true;
                ZoomOutButton.interactable = true;

                float newZoomValue = value;
                // Clamp example: with bounds (1.5, 3) and a step of 0.1, 2.95 + 0.1 = 3.05 becomes
                // 3 and the zoom-in button is disabled.
                if (newZoomValue <= ZoomBounds.x)
                {
                    newZoomValue = ZoomBounds.x;
                    ZoomOutButton.interactable = false;
                }
                else if (newZoomValue >= ZoomBounds.y)
                {
                    newZoomValue = ZoomBounds.y;
                    ZoomInButton.interactable = false;
                }

                // Keeps the slider in step with changes that come from the buttons.
                ZoomSlider.value = newZoomValue;
                _currentZoom = newZoomValue;
                SetZoom();
            }
        }
        #endregion ZOOM

        #region INIT
        public bool IsInitialized
        {
            get
            {
                // True only after Initialize and a completed draw; _mapInitialized is set at the
                // end of CreationCoroutine, not when drawing starts.
                return _initialized && _mapInitialized;
            }
        }
        public void Awake()
        {
            Initialize();
            // Draws here only if a map was loaded before Awake; otherwise drawing waits for
            // LoadMap.
            if (_map != null)
            {
                Create();
            }

            currentZoom = StartZoom;
            SetZoom();
        }

        /// <summary>
        /// Must run before Create, which reads _myCanvas in InitVisualMap and SetVisible and reads
        /// the color table in GetColorForNode.
        /// </summary>
        public void Initialize()
        {
            _myCanvas = GetComponent<RawImage>();
            _colorForNavigationNode = _staticColors;
            _initialized = true;
        }

        /// <summary>
        /// Clearing _mapInitialized makes the next LoadMap rebuild even for the same park id, and
        /// clearing _initialized stops LoadMap from drawing until Initialize runs again.
        /// </summary>
        public void DeInitialize()
        {
            if (_myCanvas != null)
            {
                _myCanvas.texture = null;
            }
            _myCanvas = null;
            _colorForNavigationNode = null;
            _initialized = false;
            _mapInitialized = false;
        }

        void InitializeDimensionsAndPropagate(Rect dimensions)
        {
            _dimensions = dimensions;
            Nodesize = PreferredNodesize;

            // Nodes per axis are max + 1 - min: X from 4 to 153 gives 150 columns.
            int maxXRange = (int)(_dimensions.width + 1 - _dimensions.x);
            int maxZRange = (int)(_dimensions.height + 1 - _dimensions.y);
            int height = maxZRange * Nodesize;
            int width = maxXRange * Nodesize;

            // Example: 150 by 80 columns at Nodesize 10 give 1500 pixels of width, which is over
            // 1024, so Nodesize becomes max(1, 1024 / 150) = 6 and the texture is 900 by 480.
            if (height > MAX_TEXTURE_DIMENSION || width > MAX_TEXTURE_DIMENSION)
            {
                Nodesize = Math.Max(1, MAX_TEXTURE_DIMENSION / Math.Max(maxXRange, maxZRange));
            }

            // Runs after Nodesize is final, because the overlay receives this component and relies
            // on its position conversions.
            InitSubComponents();
        }

        void InitSubComponents()
        {
            if (FogOfWar != null)
            {
                ParkType currentPark = ServiceLocator.Instance.GetService<IInstanceManager>().Current.ParkManager.ParkData.ParkType;
                // Fog of war is switched off for parks listed in MapsWithoutFOW; otherwise it is
                // activated and given the bounds and the current map id.
                if (MapsWithoutFOW.Contains(currentPark))
                {
                    FogOfWar.gameObject.SetActive(false);
                }
                else
                {
                    FogOfWar.gameObject.SetActive(true);
                    FogOfWar.Initialize(_dimensions, _currentMapId);
                }
            }

            if (Overlay != null)
            {
                Overlay.Initialize(this);
            }
        }
        #endregion INIT

        #region MAP CREATION
        public void LoadMap(Dictionary<int, Dictionary<int, List<NavigationNode>>> orderedMap, string parkId)
        {
            // Redraws only when the park id changes, RedrawStatics is set or no draw has
            // completed; otherwise the previous bounds are reused just to re-initialize the fog of
            // war and overlay.
            bool createNewMap = parkId != _currentMapId || RedrawStatics || !_mapInitialized;
            // Assigned before flattening so that InitSubComponents passes the new id to the fog of
            // war.
            _currentMapId = parkId;
            if (createNewMap)
            {
                // The ordered map is replaced only for new maps; PositionIsOnMap looks up atmo
                // object positions in it.
                _currentMap = orderedMap;
            }

            FlatOutMapAndGetDimensions(orderedMap, createNewMap);

            // Without Initialize the data is prepared but nothing is drawn; Awake draws later if
            // _map is set by then.
            if (_initialized && createNewMap)
            {
                Create();
            }
        }

        [Obsolete("Loading an unordered map should not be used...use LoadMap(Dictionary<int, Dictionary<int, List<NavigationNode>>>) instead")]
        public void LoadMap(IEnumerable<NavigationNode> toLoad)
        {
            // Must be assigned before InitMapCreation, which iterates _map rather than its
            // argument.
            _map = toLoad;
            InitMapCreation(toLoad);
            if (_initialized)
            {
                InitVisualMap();
                Create();
            }
        }

        /// <summary>
        /// Requires the bounds and Nodesize from an earlier load, since InitVisualMap sizes the
        /// texture from them.
        /// </summary>
        public void Create()
        {
            InitVisualMap();

            // Every pixel starts as EmtpyNodeColor, so columns without a node show the empty
            // color.
            Color[] colors = _myTexture.GetPixels();
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = EmtpyNodeColor;
            }

            // In SinglePixels mode drawing goes straight to the texture, so the empty fill is
            // uploaded first; PixelArray uploads the array inside the coroutine.
            if (HowToDraw == DrawingType.SinglePixels)
            {
                _myTexture.SetPixels(colors);
                _myTexture.Apply();
            }

            // A new draw replaces any unfinished one, so two coroutines never write the same
            // texture.
            if (_drawingRoutine != null)
            {
                StopCoroutine(_drawingRoutine);
            }
            _drawingRoutine = StartCoroutine(CreationCoroutine(colors));
        }

        IEnumerator CreationCoroutine(Color[] colors)
        {
            // The minimap, the fog of war and the overlay stay hidden until the texture is
            // complete.
            SetVisible(false);

            Stopwatch s = new Stopwatch();
            s.Start();

            if (DrawMap)
            {
                foreach (NavigationNode node in _map)
                {
                    DrawNode(node, _myTexture, colors);
                    // Flushes when the frame budget is spent or at the last node, so the final
                    // batch reaches the texture before the loop ends; the stopwatch restarts only
                    // after the yield, so frame waits are not counted.
                    if (s.ElapsedMilliseconds > MillisecondsForDrawing || node == _map.Last())
                    {
                        s.Stop();
                        s.Reset();
                        if (HowToDraw == DrawingType.PixelArray)
                        {
                            _myTexture.SetPixels(colors);
                        }
                        _myTexture.Apply();
                        yield return null;
                        s.Start();
                    }
                }
            }
            s.Stop();

            // The call order sets the layering: terrain first, then scenery, then entities painted
            // over both.
            DrawAtmoObjects(_myTexture, colors);
            DrawEntities(_myTexture, colors);
            if (HowToDraw == DrawingType.PixelArray)
            {
                _myTexture.SetPixels(colors);
            }
            _myTexture.Apply();

            // Marks the map as drawn; IsInitialized and LoadMap check this flag.
            _mapInitialized = true;
            _drawingRoutine = null;

            SetVisible(true);
            yield return null;
        }

        void SetVisible(bool enabledvalue)
        {
            _myCanvas.enabled = enabledvalue;
            if (FogOfWar != null)
            {
                FogOfWar.enabled = enabledvalue;
            }
            // The overlay is hidden through its CanvasGroup alpha, and only when it has a
            // CanvasGroup.
            if (Overlay != null && Overlay.GetComponent<CanvasGroup>() != null)
            {
                Overlay.GetComponent<CanvasGroup>().alpha = enabledvalue ? 1 : 0;
            }
        }

        void DrawEntities(Texture2D texture, Color[] colors)
        {
            var map = EntitiesToDraw;
            var entityManager = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager;

            foreach (string gameEntityType in map)
            {
                // The configured strings are converted to GameEntityType, which is used for both
                // the entity query and the color lookup.
                var type = (GameEntityType)gameEntityType;
                IEnumerable<GameEntity> enumerable = entityManager.GetEntitiesOfTypes(new[] {type});
                Color color;
                if (!_staticGameEntityColors.TryGetValue(type, out color))
                {
                    color = Color.magenta;
                }
                foreach (var entity in enumerable)
                {
                    DrawGameEntity(entity, color, texture, colors);
                }
            }
        }

        void DrawAtmoObjects(Texture2D texture, Color[] colors)
        {
            // Scans the whole scene for AtmoObjectInfo components each time the map is drawn.
            var atmoObjectInfos = FindObjectsOfType<AtmoObjectInfo>();
            foreach (var atmoObjectInfo in atmoObjectInfos.Where(each => AtmoTypesToDraw.Contains(each.Type)))
            {
                Color color;
                // Skips types without a color, objects with zero width or height, and positions
                // that are not in the loaded ordered map.
                if (_staticAtmoObjectColors.TryGetValue(atmoObjectInfo.Type, out color) && atmoObjectInfo.Width != 0 && atmoObjectInfo.Height != 0
                    && PositionIsOnMap(atmoObjectInfo.transform.position))
                {
                    Rect dimensions = GetPositionDimensions(atmoObjectInfo.transform.position, atmoObjectInfo.Width, atmoObjectInfo.Height);
                    DrawRect(dimensions, color, texture, colors);
                }
            }
        }

        /// <summary>
        /// A forceColor paints the whole square in that color and skips both the height shading and
        /// the borders.
        /// </summary>
        public void DrawNode(NavigationNode node, Texture2D texture, Color[] colors, Color? forceColor = null)
        {
            Rect nodeDimensions = GetNodeDimensions(node);

            Color32 color = forceColor == null ? GetColorForNode(node) : forceColor.Value;
            for (int x = 0; x < (int)nodeDimensions.width; x++)
            {
                for (int y = 0; y < nodeDimensions.height; y++)
                {
                    Color color2;
                    // Border pixels are black on each side whose neighbour is missing or blocked:
                    // Left at column 0, Right at the last column, Bwd at row 0 and Fwd at the top
                    // row.
                    if (forceColor == null && UseBorderColor(x, y, node, nodeDimensions))
                    {
                        color2 = Color.black;
                    }
                    else
                    {
                        color2 = color;
                    }
                    int xPos = x + (int)nodeDimensions.x;
                    int yPos = y + (int)nodeDimensions.y;
                    SetPixel(xPos, yPos, color2, texture, colors);
                }
            }
        }

        void DrawGameEntity(GameEntity entity, Color color, Texture2D texture, Color[] colors)
        {
            ISpatialModule entityInfo = entity.Spatial;
            foreach (var cell in entityInfo.OccupiedCells)
            {
                Rect dimensions = GetCellDimensions(cell);
                DrawRect(dimensions, color, texture, colors);
            }
        }

        public void DrawRect(Rect toDraw, Color color, Texture2D texture, Color[] colors)
        {
            // Fills width by height pixels starting at the rect's lower-left corner, truncating
            // fractional values.
            for (int x = 0; x < (int)toDraw.width; x++)
            {
                for (int y = 0; y < toDraw.height; y++)
                {
                    Color color2 = color;
                    int xPos = x + (int)toDraw.x;
                    int yPos = y + (int)toDraw.y;
                    SetPixel(xPos, yPos, color2, texture, colors);
                }
            }
        }

        #endregion

        void SetPixel(int x, int y, Color color, Texture2D texture, Color[] colors)
        {
            if (HowToDraw == DrawingType.PixelArray)
            {
                // Row-major index from the bottom row up, the order that GetPixels and SetPixels
                // use: x 5, y 2 on a 100-wide texture gives 205. Indices outside the array are
                // skipped.
                int pixel = x + (y * texture.width);
                if (pixel >= 0 && pixel < colors.Length && colors[pixel] != color)
                {
                    colors[pixel] = color;
                }
            }
            else
            {
                // Written to the texture directly; the change becomes visible only after Apply.
                texture.SetPixel(x, y, color);
            }
        }



        bool UseBorderColor(int x, int y, NavigationNode node, Rect nodeDimensions)
        {
            // Blocked nodes get no border, and no node gets one when DrawBorders is false.
            if (!node.Blocked && DrawBorders)
            {
                return ((node.Left == null || node.Left.Blocked) && x == 0)
                    ||  ((node.Right == null || node.Right.Blocked) && x == (nodeDimensions.width - 1))
                    ||  ((node.Fwd == null || node.Fwd.Blocked) && y == (nodeDimensions.height - 1))
                    ||  ((node.Bwd == null || node.Bwd.Blocked) && y == 0);
            }

            return false;
        }

        Color GetColorForNode(NavigationNode node)
        {
            Color color = Color.black;
            // A failed lookup resets color to default(Color), which is zero on every channel, so
            // node types missing from the table are returned unshaded.
            if (_colorForNavigationNode.TryGetValue(node.Type, out color))
            {
                int heightRange = _maxMapLevel - _minMapLevel;
                int nodeHeight = node.Y - _minMapLevel;
                // Equals (Y - highest level) times the adjustment, so the highest level gets 0 and
                // lower levels get negative values: with levels 2 to 12, Y 7 and 0.01, -0.1 + 0.05
                // = -0.05.
                float colorModifier = -heightRange * ColorAdjustmentPerHeight + nodeHeight * ColorAdjustmentPerHeight;
                color = ColorUtil.ChangeColorBrightness(color, colorModifier);
            }
            return color;
        }

        Rect GetNodeDimensions(NavigationNode node)
        {
            return new Rect((node.X - _dimensions.x) * Nodesize, (node.Z - _dimensions.y) * Nodesize, Nodesize, Nodesize);
        }

        Rect GetCellDimensions(Cell cell)
        {
            var position = GetPositionOnMinimap(cell);
            return new Rect(position, new Vector2(Nodesize, Nodesize));
        }

        Rect GetPositionDimensions(Vector3 position, int width = 1, int height = 1)
        {
            var result = new Rect(GetPositionOnMinimap(position), new Vector2(Nodesize * width, Nodesize * height));
            return result;
        }

        void FlatOutMapAndGetDimensions(Dictionary<int, Dictionary<int, List<NavigationNode>>> mapByXByZ, bool newCreation = true)
        {
            if (newCreation)
            {
                Logger.ResetTime();
                List<NavigationNode> flatMap = new List<NavigationNode>();
                // minX is clamped at MINIMUM_LEFT_BORDER to match the skipping of negative X keys
                // below, while maxX comes from all keys.
                int minX = Math.Max(mapByXByZ.Keys.Min(), MINIMUM_LEFT_BORDER);
                int minZ = Int32.MaxValue;
                int maxX = mapByXByZ.Keys.Max();
                int maxZ = Int32.MinValue; ;

                _maxMapLevel = Int32.MinValue;
                _minMapLevel = Int32.MaxValue;

                foreach (var xEntry in mapByXByZ)
                {
                    if (xEntry.Key < 0)
                    {
                        continue;
                    }

                    var zDictionary = xEntry.Value;
                    foreach (var zEntry in zDictionary)
                    {
                        // Only the node with the highest Y in each column is kept, so the minimap
                        // shows the top surface.
                        NavigationNode nodeWithHighestY = null;
                        foreach (var node in zEntry.Value)
                        {
                            if (nodeWithHighestY == null)
                            {
                                nodeWithHighestY = node;
                            }
                            else if (nodeWithHighestY.Y < node.Y)
                            {
                                nodeWithHighestY = node;
                            }
                        }

                        if (nodeWithHighestY.Z < minZ)
                        {
                            minZ = nodeWithHighestY.Z;
                        }

                        if (maxZ < nodeWithHighestY.Z)
                        {
                            maxZ = nodeWithHighestY.Z;
                        }

                        if (nodeWithHighestY.Y > _maxMapLevel)
                        {
                            _maxMapLevel = nodeWithHighestY.Y;
                        }

                        if (nodeWithHighestY.Y < _minMapLevel)
                        {
                            _minMapLevel = nodeWithHighestY.Y;
                        }

                        flatMap.Add(nodeWithHighestY);
                    }
                }

                Logger.TimeLog("Getting map data");

                InitializeDimensionsAndPropagate(new Rect(minX, minZ, maxX, maxZ));

                // Replaces the drawn node list only for new maps; when the map is reused, the
                // previous list stays.
                _map = flatMap;
            }

            else
            {
                InitializeDimensionsAndPropagate(_dimensions);
            }
        }

        [Obsolete("Uses much time and should not be used when a ordered map is available")]
        void InitMapCreation(IEnumerable<NavigationNode> map)
        {
            int minX = Int32.MaxValue;
            int minZ = Int32.MaxValue;
            int maxX = Int32.MinValue;
            int maxZ = Int32.MinValue;
            _maxMapLevel = Int32.MinValue;
            _minMapLevel = Int32.MaxValue;
            // Takes bounds from every node without clamping, and heights from all nodes rather
            // than only the top node of each column.
            foreach (NavigationNode node in _map)
            {
                if (node.X < minX)
                {
                    minX = node.X;
                }

                if (node.Z < minZ)
                {
                    minZ = node.Z;
                }

                if (maxX < node.X)
                {
                    maxX = node.X;
                }

                if (maxZ < node.Z)
                {
                    maxZ = node.Z;
                }

                if (node.Y > _maxMapLevel)
                {
                    _maxMapLevel = node.Y;
                }

                if (node.Y < _minMapLevel)
                {
                    _minMapLevel = node.Y;
                }
            }

            InitializeDimensionsAndPropagate(new Rect(minX, minZ, maxX, maxZ));
        }

        /// <summary>
        /// Allocates a new texture on every call, sized nodes per axis times Nodesize, and sizes
        /// the RectTransform to match, so one texel is one UI unit before zoom scaling.
        /// </summary>
        void InitVisualMap()
        {
            int maxXRange = (int)(_dimensions.width + 1 - _dimensions.x);
            int maxZRange = (int)(_dimensions.height + 1 - _dimensions.y);
            int height = maxZRange * Nodesize;
            int width = maxXRange * Nodesize;

            _myTexture = MiscUtils.CreateEmptyTexture(width, height);

            RectTransform rect = GetComponent<RectTransform>();

            _myCanvas.texture = _myTexture;

            rect.sizeDelta = new Vector2(_myTexture.width, _myTexture.height);
        }

        #region buttonclicks
        public void ZoomIn()
        {
            currentZoom += ZoomStep;
            SetZoom();
        }

        public void ZoomOut()
        {
            currentZoom -= ZoomStep;
            SetZoom();
        }

        void SetZoom()
        {
            // Zoom scales x and y of the image transform and leaves z at 1.
            this._myCanvas.transform.localScale = new Vector3(_currentZoom, _currentZoom, 1);
        }

        public void SetZoomFromSlider()
        {
            currentZoom = ZoomSlider.value;
            SetZoom();
        }

        #endregion buttonclicks

        #region buttonclicks

        bool PositionIsOnMap(Vector3 position)
        {
            Dictionary<int, List<NavigationNode>> zList;
            List<NavigationNode> navigationNodes;
            // True when the ordered map has a column at x + 1 truncated and a row at z truncated:
            // a position of 12.3, 7.8 looks up keys 13 and 7.
            if (_currentMap != null 
                && _currentMap.TryGetValue((int) (position.x + 1), out zList) 
                && zList.TryGetValue((int) position.z, out navigationNodes))
            {
                return true;
            }

            return false;
        }

        public void SnapTo(RectTransform target)
        {
            SnapToPosition(target.position);
        }

        public void SnapToPosition(Vector3 targetPosition)
        {
            // Forces a layout pass so that the positions read below are current.
            Canvas.ForceUpdateCanvases();

            RectTransform contentPanel = GetComponent<RectTransform>();

            // Requires a ScrollRect on this object or on one of its parents; both positions are
            // converted into its local space.
            var parentTransform = GetComponentInParent<ScrollRect>().transform;
            Vector2 myPosition = parentTransform.InverseTransformPoint(contentPanel.position);
            Vector2 UIPosition = parentTransform.InverseTransformPoint(targetPosition);

            // Sets the panel's anchored position to the offset from the target to the panel, both
            // measured in ScrollRect space.
            contentPanel.anchoredPosition = myPosition - UIPosition;
        }
        #endregion buttonclicks

        #region IDs

        /// <summary>
        /// Ordered map from the last new load, used by PositionIsOnMap.
        /// </summary>
        private Dictionary<int, Dictionary<int, List<NavigationNode>>> _currentMap;
        private String _currentMapId;
        #endregion IDs
        #region dimensions

        /// <summary>
        /// x and y hold the minimum X and Z; width and height hold the maximum X and Z, not
        /// extents.
        /// </summary>
        Rect _dimensions;
        /// <summary>
        /// Highest and lowest node Y, used for height shading.
        /// </summary>
        int _maxMapLevel;
        int _minMapLevel;
        bool _initialized;
        bool _mapInitialized;
        /// <summary>
        /// Nodes painted by CreationCoroutine: the top node of each column for ordered loads, or
        /// the given sequence for the obsolete loader.
        /// </summary>
        IEnumerable<NavigationNode> _map;

        /// <summary>
        /// The running drawing coroutine; null before the first draw and once a draw has finished.
        /// </summary>
        Coroutine _drawingRoutine;
        #endregion dimensions

    }
}
