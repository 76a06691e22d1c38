/*
 * Spawns ambient objects for each loaded world from pooled prefabs, parents them under this
 * GameObject and tracks them until the world is replaced or the application shuts down. Fixed
 * placements copy position, rotation, scale and a special id from placeholder AtmoObjects. Random
 * placements pick a prefab whose AtmoObjectInfo matches size, type and current theme, using a seed
 * derived from the park and the world offset. Awake gathers services, indexes prefab templates
 * that carry AtmoObjectInfo and subscribes to world-loaded, shutdown and resource messages. Each
 * placeholder is destroyed once it has been processed.
 */
namespace GalsaNia.Quatatia.Modules.Atmo
{
    using GalsaNia.Animations;
    using GalsaNia.Core.Application;
    using GalsaNia.Core.Messages;
    using GalsaNia.Core.Service;
    using GalsaNia.Core.Utils;
    using GalsaNia.Quatatia.Modules.Atmo.Trigger;
    using GalsaNia.Quatatia.Park;
    using GalsaNia.Quatatia.Resource;
    using GalsaNia.Quatatia.Terrain;
    using GalsaNia.Quatatia.Terrain.Messages;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Logger = GalsaNia.Core.Utils.Logger;

    public class AtmoManager : MonoBehaviour, IAtmoManager
    {
        private IGameObjectPool _gameObjectPool;
        private List<GameObject> _atmoObjects;
        private PrefabRepository _prefabRepo;
        private ITerrain _terrain;
        /// <summary>
        /// Maps each prefab template's AtmoObjectInfo to its repository id; the keys are the
        /// candidates for random placement.
        /// </summary>
        private Dictionary<AtmoObjectInfo, string> _infos;
        private IInstanceManager _instanceManager;
        private AnimationRepository _animationRepository;

        /// <summary>
        /// Adds formatters for both placement types to BinarySerializer.
        /// </summary>
        public static void RegisterFormatters()
        {
            BinarySerializer.RegisterFormatter(new AtmoObjectValueFormatter());
            BinarySerializer.RegisterFormatter(new RandomAtmoObjectValueFormatter());
        }

        void Awake()
        {
            _instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
            _animationRepository = ServiceLocator.Instance.GetService<AnimationRepository>();
            _atmoObjects = new List<GameObject>();
            _gameObjectPool = ServiceLocator.Instance.GetService<IGameObjectPool>();
            _prefabRepo = ServiceLocator.Instance.GetService<PrefabRepository>();
            _terrain = ServiceLocator.Instance.GetService<ITerrain>();
            _infos = new Dictionary<AtmoObjectInfo, string>();
            foreach (var id in _prefabRepo.GetKeys())
            {
                var obj = _prefabRepo.GetEntry(id).GetComponent<AtmoObjectInfo>();
                if (obj != null)
                {
                    _infos.Add(obj, id);
                }
            }
            IMessageBus bus = ServiceLocator.Instance.GetService<IMessageBus>();
            bus.Subscribe<WorldLoadedMessage>(OnWorldLoaded);
            bus.Subscribe<DeInitializeApplicationMessage>(OnDeInit);
            bus.Subscribe<ResourceMessage>(OnResourceLoaded);
        }

        public List<GameObject> GetAtmoObjectsByName(string name)
        {
            return _atmoObjects.Where(obj => obj.name == name).ToList();
        }

        private void OnDeInit(DeInitializeApplicationMessage msg)
        {
            RemoveAtmoObjects();
        }

        /// <summary>
        /// Hands every tracked instance back to the pool and forgets it; the instances are not
        /// destroyed here.
        /// </summary>
        private void RemoveAtmoObjects()
        {
            foreach (var obj in _atmoObjects)
            {
                _gameObjectPool.ReturnPrefabInstanceToPool(obj);
            }
            _atmoObjects.Clear();
        }

        private void OnResourceLoaded(ResourceMessage obj)
        {
            // Only prefab-repository resources count; templates loaded after Awake become
            // random-placement candidates when they carry AtmoObjectInfo.
            if (obj.Sender == _prefabRepo)
            {
                GameObject template = _prefabRepo.GetEntry(obj.SpriteName);
                AtmoObjectInfo info = template.GetComponent<AtmoObjectInfo>();
                if (info != null)
                {
                    _infos.Add(info, obj.SpriteName);
                }
            }
        }

        private void OnWorldLoaded(WorldLoadedMessage msg)
        {
            // Without DestoryOld, objects from earlier worlds stay, so several worlds can be
            // populated side by side at different offsets.
            if (msg.DestoryOld)
            {
                RemoveAtmoObjects();
            }
            Vector3 offset = new Vector3(msg.OffsetX, msg.OffsetY, msg.OffsetZ);
            if (msg.World.AtmoObjects != null)
            {
                foreach (var atmo in msg.World.AtmoObjects)
                {
                    CreateAtmoObject(atmo, offset);
                    GameObject.Destroy(atmo.gameObject);
                }
            }
            if (msg.World.RandomAtmoObjects != null)
            {
                // Reseeding makes the random choices repeat for the same park seed and offsets.
                // For example, seed 100 with offsets 3, 0 and 3 gives 100 + 6 / 3 = 102. The order
                // of placements and of Random calls decides which values each object gets.
                Random.InitState(_instanceManager.Current.ParkManager.ParkData.Seed + (msg.OffsetX + msg.OffsetY + msg.OffsetZ) / 3);
                foreach (var atmo in msg.World.RandomAtmoObjects)
                {
                    CreateRandomAtmoObject(atmo, offset);
                    GameObject.Destroy(atmo.gameObject);
                }
            }
        }

        /// <summary>
        /// Unknown ids are logged and skipped. Position is in world space with the offset added,
        /// while rotation and scale are local to this manager.
        /// </summary>
        private void CreateAtmoObject(AtmoObject atmo, Vector3 offset)
        {
            var obj = _gameObjectPool.GetPrefabInstance(atmo.Id);
            if (obj == null)
            {
                Logger.Log("no atmoObject found for id: " + atmo.Id, LogLevel.WARNING);
                return;
            }
            obj.transform.SetParent(transform);
            obj.transform.position = atmo.Position + offset;
            obj.transform.localRotation = Quaternion.Euler(atmo.Rotation);
            obj.transform.localScale = atmo.Scale;
            if (atmo.Type == AtmoObjectType.Sign)
            {
                obj.GetComponent<SignObject>().ID = atmo.SpecialId;
            }
            else if (atmo.Type == AtmoObjectType.WorldTrigger)
            {
                obj.GetComponent<WorldTrigger>().Id = atmo.SpecialId;
            }
            else if (atmo.Type == AtmoObjectType.Waypoint)
            {
                // Registered at the final world position, offset included.
                _terrain.RegisterWaypoint(atmo.SpecialId, obj.transform.position);
            }
            var controller = obj.GetComponent<AutoAnimationController>();
            if (controller != null)
            {
                // Animated atmo objects look up their animation resources under the atmo id.
                controller.Initialize(obj.GetComponentInChildren<SimpleMecanimAnimationPlayer>(), _animationRepository.GetAnimationResourceProvider(atmo.Id), new SimpleAutoAnimationFilter() as IAutoAnimationFilter);
            }
            _atmoObjects.Add(obj);
        }

        public GameObject GetWorldTrigger(string id)
        {
            // Returns the first tracked object whose WorldTrigger Id matches, or null.
            return _atmoObjects.FirstOrDefault(each =>
                                               (each.GetComponent<WorldTrigger>() != null)
                                               && (each.GetComponent<WorldTrigger>().Id == id));
        }

        /// <summary>
        /// Random draws happen in a fixed order: prefab choice, then scale, then yaw when the
        /// prefab allows rotation.
        /// </summary>
        private void CreateRandomAtmoObject(RandomAtmoObject random, Vector3 offset)
        {
            string id = FindFittingAtmoObjectId(random);
            if (id == string.Empty)
            {
                return;
            }
            var obj = _gameObjectPool.GetPrefabInstance(id);
            if (obj == null)
            {
                Logger.Log("no atmoObject found for id: " + id, LogLevel.WARNING);
                return;
            }
            obj.transform.SetParent(transform);
            var info = obj.GetComponent<AtmoObjectInfo>();

            obj.transform.position = random.Position + offset;
            info.BlockPath();
            // One value for all three axes keeps proportions; the float Random.Range includes both
            // bounds.
            float randomScale = Random.Range(info.MinScale, info.MaxScale);
            obj.transform.localScale = new Vector3(randomScale, randomScale, randomScale);
            if (info.Rotatable)
            {
                // The integer Random.Range excludes the upper bound, so the yaw is a whole number
                // of degrees from 0 to 359.
                obj.transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
            }
            _atmoObjects.Add(obj);
        }

        /// <summary>
        /// Picks uniformly among matching templates; the excluded upper bound keeps every index
        /// valid. No match returns string.Empty, which the caller treats as nothing to place.
        /// </summary>
        private string FindFittingAtmoObjectId(RandomAtmoObject data)
        {
            var fittingEntries = _infos.Keys.Where(e => RequirementsMet(e, data));
            if (fittingEntries.Count() > 0)
            {
                AtmoObjectInfo entry = fittingEntries.ElementAt(Random.Range(0, fittingEntries.Count()));
                if (entry != null)
                {
                    return _infos[entry];
                }
            }
            return string.Empty;
        }

        private bool RequirementsMet(AtmoObjectInfo info, RandomAtmoObject data)
        {
            return info.Width == data.Width
                && info.Height == data.Height
                && info.Type == data.Type
                && info.Themes.Contains(_instanceManager.Theme);
        }
    }
}
