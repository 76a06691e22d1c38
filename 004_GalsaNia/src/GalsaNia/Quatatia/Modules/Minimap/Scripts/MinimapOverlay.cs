/*
 * Draws icon markers for the current instance's entities onto a minimap UI and keeps the player's
 * marker and the moving markers in step with the game. Initialize clears any earlier markers and
 * starts DrawCoroutine. One frame later the coroutine places static markers (suppliers, fishing
 * spots, containers, the portal) under MarkerNode and villager, quest and enemy markers under
 * MovingMarkerNode, then sets _initialized. After the end of that frame it places DudeMarker. From
 * then on Update moves DudeMarker whenever the player's navigation node changes and re-moves any
 * moving marker whose position is dirty. OnDisable calls DeInitialize, which tears all of this
 * down.
 */
using System.Collections;
using System.Linq;
using GalsaNia.Core;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.DailyMap.Portal;
using GalsaNia.Quatatia.Modules.Fishing;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.MaterialSupplier;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Minimap.Scripts
{
    public class MinimapOverlay : MonoBehaviour
    {
        /// <summary>
        /// Navigation node DudeMarker was last placed for; Update compares against it so the marker
        /// only moves, and only turns, when the node changes.
        /// </summary>
        private NavigationNode _dudePos;
        private Dude.Dude _myDude;
        private MinimapComponent _myMinimap;
        public MiniMapMarker DudeMarker;
        public MiniMapMarker MarkerPrefab;
        public GameObject MarkerNode;
        public GameObject MovingMarkerNode;
        /// <summary>
        /// Set only after DrawObjects has run, so Update never reads _myDude, _myMinimap or the
        /// moving markers before the draw has looked them up and created them.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Applied to the x and y scale of every marker CreateMarker makes.
        /// </summary>
        public float IconScale = 0.2f;
        /// <summary>
        /// When true, the minimap snaps to DudeMarker on its first placement and on every later
        /// move.
        /// </summary>
        public bool FocusDude;
        /// <summary>
        /// Kept so Clear can stop a draw that is still running before a new one starts.
        /// </summary>
        private Coroutine _drawRoutine;

        public void Initialize(MinimapComponent minimap)
        {
            _myMinimap = minimap;
            
            // Clearing first means a second Initialize call does not leave a second draw running
            // or duplicate markers on the nodes.
            Clear();

            _drawRoutine = StartCoroutine(DrawCoroutine());
        }

        public void DeInitialize()
        {           
            // Resetting _initialized below makes Update skip all marker work until a new
            // Initialize completes its draw.
            Clear();
            _myDude = null;
            _myMinimap = null;
            _initialized = false;
        }

        private void Clear()
        {
            if (_drawRoutine != null)
            {
                StopCoroutine(_drawRoutine);
            }

            // CreateMarker parents every marker to one of these two nodes, so emptying both
            // targets every drawn marker.
            if (MarkerNode != null)
            {
                MarkerNode.transform.DestroyChildren();
            }

            if (MovingMarkerNode != null)
            {
                MovingMarkerNode.transform.DestroyChildren();
            }
        }

        private IEnumerator DrawCoroutine()
        {
            // Drawing starts on the frame after Initialize, not during the Initialize call itself.
            yield return null;

            DrawObjects();
            
            // Set before the end-of-frame wait, so Update may already run its moving-marker pass
            // while DudeMarker is still unplaced.
            _initialized = true;
            
            //must wait to set position correctly
            yield return new WaitForEndOfFrame();
            
            _dudePos = _myDude.ActualNavigationNode;
            // The player's yaw becomes the marker's z rotation with its sign flipped.
            DudeMarker.transform.localRotation = Quaternion.Euler(0, 0, -_myDude.CurrentRotation.y);
            // Adds half a node in x and y to the minimap position; with a Nodesize of 20 the
            // marker shifts by (10, 10).
            var offset = new Vector2(_myMinimap.Nodesize / 2, _myMinimap.Nodesize / 2);
            // The first placement sets localPosition directly, while later moves in Update go
            // through MoveTo.
            DudeMarker.GetComponent<RectTransform>().localPosition = _myMinimap.GetPositionOnMinimap(_dudePos) + offset;
            if (FocusDude)
            {
                _myMinimap.SnapTo(DudeMarker.GetComponent<RectTransform>());    
            }
            
            yield return null;
        }


        private void DrawObjects()
        {
            // The scene search here is the only place _myDude is found; DrawCoroutine and Update
            // both rely on it.
            _myDude = FindObjectOfType(typeof (Dude.Dude)) as Dude.Dude;
            var entityManager = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager;

            // The first entity carrying a PortalModule, or null when there is none; PlaceEntity
            // does nothing for a null entity.
            var portalEntity = entityManager.GetEntities().Where(each => each.HasModule<PortalModule>()).FirstOrDefault();

            // Under Unity UI, later siblings draw over earlier ones, so this order sets stacking:
            // within MarkerNode suppliers, fishing spots, containers, then the portal on top.
            DrawMaterialSuppliers();
            DrawCharacters();
            DrawContainers();
            DrawEnemies();
            
            var portalGo = CreateMarker("icon_portal", portalEntity, MarkerNode);
            var marker = portalGo.GetComponent<MiniMapMarker>();
            marker.ConfigureAnimation(new Vector3(1.4f, 1.4f, 1), 2, LeanTweenType.linear); 
            marker.Animated = true;
            
            PlaceEntity(portalEntity, marker);
        }
        
        private void DrawMaterialSuppliers()
        {
            var entityManager = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager;

            // Each supplier shows the skin of its first product; suppliers with no module or no
            // products get no marker. A supplier with QuarriesLeft of zero or below is drawn
            // faded.
            var materialEntities = entityManager.GetEntitiesOfTypes(GameEntityTypeStone.MATERIAL_SUPPLIER);

            foreach (var entity in materialEntities)
            {
                var matsup = entity.GetModule<MaterialSupplierDataProvider>();
                if (matsup != null && matsup.Template.Products != null && matsup.Template.Products.Count > 0)
                {
                    var product = matsup.Template.Products[0];
                    var isActive = matsup.Data.QuarriesLeft>0;
                        
                    var matSupGO = CreateMarker(product.ProductTemplate.Skin, entity, MarkerNode, isActive);

                    PlaceEntity(entity, matSupGO.GetComponent<MiniMapMarker>());
                }
            }
            
            var fishings = entityManager.GetEntitiesOfTypes(GameEntityTypeStone.FISHING_SPOTS);
            foreach (var entity in fishings)
            {
                // A fishing spot is drawn at full opacity while it has any catchables left, and
                // faded when the list is empty.
                var isActive = entity.GetModule<FishingSpotDataProvider>().Data.Catchables.Count>0;
                
                var fishingGO = CreateMarker("icon_tool_fishing_rod", entity, MarkerNode, isActive);

                PlaceEntity(entity, fishingGO.GetComponent<MiniMapMarker>());
            }
        }
        
        private void DrawContainers()
        {
            var entityManager = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager;

            var containerEntities = entityManager.GetEntitiesOfTypes(GameEntityTypeStone.CONTAINERS);

            foreach (var entity in containerEntities)
            {
                var container = entity.GetModule<Modules.Containers.ContainerDataProvider>();
                if (container != null)
                {
                    // A container is drawn at full opacity until it is opened, then faded.
                    var isActive = !container.Data.open;
                    var containerGO = CreateMarker("oeffnen", entity, MarkerNode, isActive);

                    PlaceEntity(entity, containerGO.GetComponent<MiniMapMarker>());
                }
            }
        }

         private void DrawCharacters()
         {
             var entityManager = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager;

             var villagerEntities = entityManager.GetEntitiesOfTypes(GameEntityTypeStone.VILLAGERS);

             foreach (var entity in villagerEntities)
             {
                 var dp = entity.GetModule<VillagerDataProvider>();
                 // Template ids beginning with "char_dwarf" share one icon: "char_dwarf_2" becomes
                 // "icon_char_dwarf", while any other id such as "char_x" becomes "icon_char_x".
                 var markerName = "icon_" + (dp.Template.Id.Value.StartsWith("char_dwarf") ? "char_dwarf" : dp.Template.Id.Value);
                 // Villagers go under MovingMarkerNode, so UpdateMovingMarkers keeps following
                 // them after the first draw.
                 var markerGo = CreateMarker(markerName, entity, MovingMarkerNode);
                 // CreateMarker returns null when no sprite matches the name, and such a villager
                 // is then left without a marker.
                 if (markerGo != null)
                 {
                     PlaceEntity(entity, markerGo.GetComponent<MiniMapMarker>());
                 }

                 // Quests
                 var etm = entity.GetModule<EntityTaskModule>();
                 // The quest marker is a second marker on the same entity, offset by (10, 20) from
                 // the villager icon and also under MovingMarkerNode, so it moves along with the
                 // villager.
                 if (etm.QuestAvailable)
                 {
                     var questGo = CreateMarker("quest", entity, MovingMarkerNode);
                     if (questGo != null)
                     {
                         var questMarker = questGo.GetComponent<MiniMapMarker>();
                         questMarker.ConfigureAnimation(new Vector3(1.4f, 1.4f, 1), 2, LeanTweenType.linear);
                         questMarker.Animated = true;

                         PlaceEntity(entity, questMarker, new Vector2(10, 20));
                     }
                 }
             }
         }

         private void DrawEnemies()
         {
             // Enemies are found by a scene search for entity components whose GameObject name
             // contains "enemy", not through the entity manager.
             var enemies = FindObjectsOfType<GameEntityComponent>().Where(each => each.gameObject.name.Contains("enemy"));
             foreach (var enemy in enemies)
             {
                 var matSupGO = CreateMarker("icon_char_crawler_simple", enemy.GameEntity, MovingMarkerNode);
                 var marker = matSupGO.GetComponent<MiniMapMarker>();
                 marker.ConfigureAnimation(new Vector3(1.1f, 1.1f, 1), 2, LeanTweenType.easeSpring); 
                 marker.Animated = true;
                 
                 PlaceEntity(enemy.GameEntity, marker);
             }
         }

        /// <summary>
        /// The offset is stored on the marker and added to the cell position; a cell at (100, 50)
        /// with offset (10, 20) puts the marker at (110, 70) with z unchanged. The default offset
        /// is (0, 0).
        /// </summary>
        private void PlaceEntity(GameEntity entity, MiniMapMarker marker, Vector2 offset = new Vector2())
        {
            if (entity != null)
            {
                marker.Offset = offset;
                    marker.transform.localPosition = _myMinimap.GetPositionOnMinimap(entity.Spatial.CenterCell);
                marker.transform.localPosition = new Vector3(marker.transform.localPosition.x + offset.x,
                    marker.transform.localPosition.y + offset.y,
                    marker.transform.localPosition.z);
            }
        }

        public void OnDisable()
        {
            DeInitialize();
        }

        private void Update()
        {
            if (_initialized)
            {
                // All three checks must pass: a destroyed DudeMarker or missing player skips the
                // move, and an unchanged node skips it too.
                if (DudeMarker != null && _myDude != null && _myDude.ActualNavigationNode != _dudePos)
                {
                    _dudePos = _myDude.ActualNavigationNode;
                    DudeMarker.transform.localRotation =
                        Quaternion.Euler(0, 0, -_myDude.CurrentRotation.y);
                    var pos = _myMinimap.GetPositionOnMinimap(_dudePos) +
                              new Vector2(_myMinimap.Nodesize / 2, _myMinimap.Nodesize / 2);
                    // Unlike the first placement in DrawCoroutine, moves here go through MoveTo.
                    DudeMarker.MoveTo(pos);
                    if (FocusDude)
                    {
                        _myMinimap.SnapTo(DudeMarker.GetComponent<RectTransform>());
                    }
                }
                // Runs on every initialized frame, whether or not the player moved.
                UpdateMovingMarkers();
            }
        }

        private void UpdateMovingMarkers()
        {
            var markers = MovingMarkerNode.GetComponentsInChildren<MiniMapMarker>();
            foreach (var marker in markers)
            {
                // Only markers reporting a dirty position are moved; UpdatePosition is called
                // before LastPosition is read for the new minimap position.
                if (marker.PositionDirty())
                {
                    marker.UpdatePosition();
                    marker.MoveTo(_myMinimap.GetPositionOnMinimap(marker.LastPosition));
                }
            }
        }

        private GameObject CreateMarker(string IconName, GameEntity entity, GameObject parentnode, bool enabled = true)
        {
            var marker = Instantiate(MarkerPrefab);
            // Passing false to SetParent keeps the prefab's local values relative to the new
            // parent rather than preserving its world placement.
            marker.transform.SetParent(parentnode.transform, false);
            marker.transform.localScale = new Vector3(IconScale, IconScale, 1);
            Image target = marker.Icon;

            var sprite = IconUtils.GetIcon(IconName);
            // When no sprite matches, null is returned before the entity and sprite are assigned
            // to the instance.
            if (sprite == null)
            {
                return null;
            }
            
            marker.MarkedEntity = entity;
            target.sprite = sprite;
            if (!enabled)
            {
                // Inactive targets are shown at half alpha; active ones at full alpha.
                target.color = new Color(1, 1, 1, 0.5f);
            }
            else
            {
                target.color = new Color(1, 1, 1, 1);
            }

            return marker.gameObject;
        }
    }
}
