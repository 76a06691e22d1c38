/*
 * Keeps one GameObject, parented under this component's transform, for each GameEntity whose
 * renderer layer matches _layerName. Init subscribes to the message bus and registers with the
 * updater. Added entities are queued and built in the next TimedUpdate, while moves, rotations,
 * state changes and deformations update the transform or rebuild the visuals. Visual prefabs come
 * from pooled instances. When the prefab repository lacks one, the target object waits in
 * _gameObjectsWaitingForPrefab until a ResourceMessage from that repository delivers it. Park
 * switching destroys every mapped object and then rebuilds from the new park's entities.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Animations;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Resources;
using GalsaNia.Core.Service;
using GalsaNia.Scripts.Animations;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Attachment;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Items.Patterns.Scripts;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Resource;
using UnityEngine;

/// <summary>
/// Component to handle the rendering of an entity.
/// </summary>
internal class EntityRenderComponent : MonoBehaviour, IUpdatable
{
    /// <summary>
    /// Template cloned for each entity; CreateGOForEntity expects it to carry a
    /// GameEntityComponent, which it links to the entity.
    /// </summary>
    public GameObject GameObjectBasePrefab;

    protected IMessageBus _eventBus;
    protected AnimationRepository _animationRepository;
    private IResourceManager _resourceManager;
    private PrefabRepository _prefabRepo;
    protected IServiceLocator _serviceLocator;
    /// <summary>
    /// Only entities whose Renderer.Layer equals this string are handled. Init assigns it last, so
    /// an overriding Init that calls the base first can replace it.
    /// </summary>
    protected string _layerName;
    private IInstanceManager _instanceManager;
    private IGameObjectPool _gameObjectPool;

    /// <summary>
    /// Entities waiting between their added message and the next TimedUpdate; RemoveGameEntity also
    /// takes them out, so a removed entity is not built later.
    /// </summary>
    private List<GameEntity> _toAdd = new List<GameEntity>();
    /// <summary>
    /// Resource name mapped to the objects awaiting that prefab; the key is dropped once
    /// UpdatePrefabs has applied it.
    /// </summary>
    private readonly Dictionary<string, List<GameObject>> _gameObjectsWaitingForPrefab = new Dictionary<string, List<GameObject>>();
    /// <summary>
    /// One object per entity; AddGameEntity skips entities already present, so queuing an entity
    /// twice still yields a single object.
    /// </summary>
    private Dictionary<GameEntity, GameObject> _objectsByEntity = new Dictionary<GameEntity, GameObject>();

    /// <summary>
    /// Draw editor for debugging.
    /// </summary>
    public void DrawEditor()
    {
        // Lists each awaited resource name followed by the names of the objects waiting for it.
        GUILayout.Label("-------Waiting objects------");
        foreach (var key in _gameObjectsWaitingForPrefab)
        {
            GUILayout.Label("-" + key.Key);
            foreach (var go in key.Value)
            {
                GUILayout.Label("--" + go.name);
            }
        }
    }

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// Services are fetched before the subscriptions, because the handlers use the instance
    /// manager, pool and repositories as soon as messages arrive.
    /// </summary>
    protected virtual void Init()
    {
        _serviceLocator = ServiceLocator.Instance;

        _animationRepository = _serviceLocator.GetService<AnimationRepository>();
        _prefabRepo = _serviceLocator.GetService<PrefabRepository>();
        _resourceManager = _serviceLocator.GetService<IResourceManager>();
        _instanceManager = _serviceLocator.GetService<IInstanceManager>();
        _gameObjectPool = _serviceLocator.GetService<IGameObjectPool>();

        // init for GameObject rendering
        _eventBus = _serviceLocator.GetService<IMessageBus>();
        _eventBus.Subscribe<EntitiesAddedMessage>(OnEntityAdded);
        _eventBus.Subscribe<EntityMovedMessage>(OnEntityMoved);
        _eventBus.Subscribe<EntityRotatedMessage>(OnEntityRotated);
        _eventBus.Subscribe<EntitiesRemovedMessage>(OnEntityRemoved);
        _eventBus.Subscribe<EntityStateChangedMessage>(OnEntityStateChanged);
        _eventBus.Subscribe<EntityDeformedMessage>(OnEntityDeformed);
        _eventBus.Subscribe<ResourceMessage>(OnResourceMessage);
        _eventBus.Subscribe<ParkSwitchingMessage>(OnStartSwitch);
        _eventBus.Subscribe<ParkSwitchedMessage>(OnParkSwitched);
        _eventBus.Subscribe<DeInitializeApplicationMessage>(OnDeInitializeApp);

        SetUpdater(_serviceLocator.GetService<IUpdater>());

        _layerName = "GameObject";
    }

    /// <summary>
    /// Drops pending work only; objects already in _objectsByEntity are left in place.
    /// </summary>
    private void OnDeInitializeApp(DeInitializeApplicationMessage message)
    {
        _toAdd.Clear();
        _gameObjectsWaitingForPrefab.Clear();
    }
    /// <summary>
    /// Called when previous park stops working to switch to new one
    /// </summary>
    /// <param name="msg">Park switching message.</param>
    protected virtual void OnStartSwitch(ParkSwitchingMessage msg)
    {
        // Iterates over a copy, because RemoveGameEntity removes keys from the dictionary, and
        // changing a dictionary while enumerating it throws.
        foreach (var gameEntity in _objectsByEntity.Keys.ToArray())
        {
            RemoveGameEntity(gameEntity);
        }

        // just to be safe found and delete go's added by mistake
        foreach (Transform child in this.transform)
        {
            // Unity defers Destroy to the end of the frame, so these children are still attached
            // afterwards; only active ones are destroyed.
            if(child.gameObject.activeInHierarchy)
                Destroy(child.gameObject);
        }

        // detach remaining transforms of deleted go's and clear mapping
        transform.DetachChildren();
        // Emptied even though RemoveGameEntity already removed each mapped entity, so no stale key
        // can survive the switch.
        _objectsByEntity.Clear();
    }
    /// <summary>
    /// Called when new park is switched to, new potentially only rednerable entities activated
    /// </summary>
    protected virtual void OnParkSwitched(ParkSwitchedMessage obj)
    {
        // Clears entries queued from the old park, then builds the new park's matching entities
        // right away instead of waiting for TimedUpdate.
        _toAdd.Clear();
        _toAdd.AddRange(from each in obj.New.EntityManager.GetEntities()
                        where each.Renderer.Layer == _layerName
                        select each);

        foreach (var gameEntity in _toAdd)
        {
            AddGameEntity(gameEntity);
        }
        _toAdd.Clear();
    }

    private void OnEntityDeformed(EntityDeformedMessage obj)
    {
        RemoveAndRecreateVisuals(obj.Entity);
    }

    #region OnMessages

    private void OnEntityAdded(EntitiesAddedMessage message)
    {
        // Keeps only entities on this layer that belong to the current instance's entity manager;
        // other entity managers are ignored.
        foreach (var gameEntity in from each in message.Entities
                                   where each.Renderer.Layer == _layerName && each.EntityManager == _instanceManager.Current.EntityManager
                                   select each)
        {
            // defer addition during general update
            _toAdd.Add(gameEntity);
        }
    }

    private void OnEntityRotated(EntityRotatedMessage message)
    {
        // A rotation changes the transform and also needs the visuals rebuilt through
        // RemoveAndRecreateVisuals.
        UpdatePositionOfEntity(message.Entity);
        UpdateFlipStateOfEntity(message.Entity);
    }

    private void OnEntityMoved(EntityMovedMessage message)
    {
        // Moves are applied only when the instance manager reports IsOwn and the entity is in the
        // Placed state.
        if (!_instanceManager.IsOwn || message.Entity.CurrentState != GameEntityState.Placed)
            return;

        UpdatePositionOfEntity(message.Entity);
    }

    private void OnEntityRemoved(EntitiesRemovedMessage message)
    {
        foreach (var gameEntity in message.Entities)
        {
            RemoveGameEntity(gameEntity);
        }
    }

    private void OnEntityStateChanged(EntityStateChangedMessage message)
    {
        if (!_instanceManager.IsOwn)
            return;
        UpdateStateOfEntity(message.Entity);
    }

    private void OnResourceMessage(ResourceMessage message)
    {
        // react only to prefab repo messages to be sure resource loaded correctly
        if (message.Sender == _prefabRepo)
        {
            // The sprite name is the key used in _gameObjectsWaitingForPrefab.
            UpdatePrefabs(message.SpriteName, message.Entity);
        }
    }
    #endregion

    public void SetUpdater(IUpdater updater)
    {
        updater.AddUpdatable(this);
    }

    /// <summary>
    /// Timed update of component.
    /// </summary>
    public virtual bool TimedUpdate(float dtime)
    {
        // Drains the queue filled by OnEntityAdded, then clears it; the method always returns
        // true.
        if (_toAdd.Count > 0)
        {
            foreach (var gameEntity in _toAdd)
            {
                AddGameEntity(gameEntity);
            }
            _toAdd.Clear();
        }
        return true;
    }
    #region Render

    /// <summary>
    /// Remove entity from scene and clear instance resources
    /// </summary>
    private void RemoveGameEntity(GameEntity ge)
    {
        // Also cancels a pending deferred add for this entity.
        _toAdd.Remove(ge);
        var go = this.GetGameObjectByEntity(ge);

        if (go != null)
        {
            // Visuals go back to the pool before the parent is destroyed, so pooled children are
            // not destroyed with it.
            RemoveVisuals(go, ge);
            Destroy(go);
            _objectsByEntity.Remove(ge);
        }
    }

    /// <summary>
    /// Creates new object, creates visuals and updates position
    /// </summary>
    private void AddGameEntity(GameEntity entity)
    {
        if(_objectsByEntity.ContainsKey(entity))
            return;

        var gameObject = CreateGOForEntity(entity);

        _objectsByEntity.Add(entity, gameObject);
        // Parented before UpdateTransformOfEntity, because that method writes local position,
        // scale and rotation relative to this transform.
        gameObject.transform.parent = this.transform;

        UpdateTransformOfEntity(entity, gameObject);

        // Visuals are built after the transform is set; subclasses add their own components last.
        RecreateVisuals(gameObject, entity);
        AddGameEntityComponents(entity, gameObject);
    }

    /// <summary>
    /// Called on initialization from AddGameEntity
    /// </summary>
    protected virtual void AddGameEntityComponents(GameEntity entity, GameObject o)
    {
        // empty for now, around 2 lines for any visual, should be considered if necessary
    }

    private GameObject CreateGOForEntity(GameEntity entity)
    {
        var gameObject = Instantiate(GameObjectBasePrefab);
        // Named after the sprite so waiting objects and editor listings are identifiable.
        gameObject.name = entity.Renderer.SpriteName;

        gameObject.isStatic = true;

        gameObject.GetComponent<GameEntityComponent>().GameEntity = entity;

        // Adds the gizmo component only when running in the editor.
        if (Application.isEditor)
            gameObject.AddComponent<GameEntityEditorComponent>().Subject = entity;
        return gameObject;
    }

    private void UpdateFlipStateOfEntity(GameEntity gameEntity)
    {
        RemoveAndRecreateVisuals(gameEntity);
    }

    private void RemoveAndRecreateVisuals(GameEntity gameEntity)
    {
        var gameObject = GetGameObjectByEntity(gameEntity);
        if (gameObject != null)
        {
            RemoveVisuals(gameObject, gameEntity);
            RecreateVisuals(gameObject, gameEntity);
        }
    }
    private void UpdateStateOfEntity(GameEntity gameEntity)
    {
        RemoveAndRecreateVisuals(gameEntity);
        UpdatePositionOfEntity(gameEntity);
    }

    private void RemoveVisuals(GameObject go, GameEntity gameEntity)
    {
        // Agents and non-agents release visuals differently. Non-agents return every child of the
        // object to the pool. Agents destroy the pool named after their prefab instance and then
        // the instance itself.
        var baseModule = gameEntity.Renderer as MeshRenderModule;
        // destroying visuals for non-agents
        if (!gameEntity.HasModule<AgentModule>())
        {
            foreach (Transform child in go.transform)
            {
                PrepareRemoveVisual(child.gameObject);
                _gameObjectPool.ReturnPrefabInstanceToPool(child.gameObject);
            }
        }
        else if (baseModule.PrefabInstance != null) // destroying visuals for agents
        {
            _gameObjectPool.DestroyPrefabPool(baseModule.PrefabInstance.name);
            Destroy(baseModule.PrefabInstance);
        }

        // Cleared in both branches so the module never points at a released instance.
        baseModule.PrefabInstance = null;
    }

    protected virtual void PrepareRemoveVisual(GameObject go)
    {
        // nothing to do for general part, but may be used in inheriting classes
    }

    private void UpdatePositionOfEntity(GameEntity gameEntity)
    {
        var gameObject = GetGameObjectByEntity(gameEntity);
        if (gameObject != null)
        {
            UpdateTransformOfEntity(gameEntity, gameObject);
        }
    }

    /// <summary>
    /// Maps the cell to local space: X becomes x, Y becomes negative z, and Z halved becomes
    /// height. For example, cell (3, 4, 2) gives (3, 1, -4). Scale is uniform, and Rotation is
    /// degrees around the vertical axis.
    /// </summary>
    protected virtual void UpdateTransformOfEntity(GameEntity entity, GameObject gameObject)
    {
        // position
        var y = (entity.Spatial.Cell.Z / 2f);
        var x = entity.Spatial.Cell.X;
        var z = -entity.Spatial.Cell.Y;

        var newPosition = new Vector3(x, y, z);

        // Writes the position only when it differs from the current one.
        if (newPosition != gameObject.transform.localPosition)
        {
            gameObject.transform.localPosition = newPosition;
        }

        // scale
        gameObject.transform.localScale = new Vector3(entity.Spatial.Scale, entity.Spatial.Scale, entity.Spatial.Scale);

        // rotation
        gameObject.transform.localRotation = Quaternion.Euler(0, entity.Spatial.Rotation, 0);
    }

    protected void UpdateFlipStateOfEntity(ISpatialModule spatial, GameObject gameObject)
    {
    }

    /// <summary>
    /// Returns null for entities that have no object, which callers check before touching the
    /// transform.
    /// </summary>
    public GameObject GetGameObjectByEntity(GameEntity gameEntity)
    {
        GameObject result;
        return _objectsByEntity.TryGetValue(gameEntity, out result)
            ? result
            : null;
    }

    /// <summary>
    /// Recreates visual component for an object - needed for change of state or direction
    /// </summary>
    protected virtual void RecreateVisuals(GameObject gameObject, GameEntity entity)
    {
        // custom appearance logic, no need to call base method
    }

    /// <summary>
    /// Registers the object as waiting for resourceName and asks the resource manager to load the
    /// pack. The result arrives later through OnResourceMessage. With a null pack nothing is
    /// registered, so the object stays without a prefab.
    /// </summary>
    protected void QueryResourcePackForPrefab(GameObject gameObject, string resourceName, string resourcePack)
    {
        // there's no resource pack for this entry, can't load it
        if (resourcePack == null)
            return;

        if (!_gameObjectsWaitingForPrefab.ContainsKey(resourceName))
        {
            _gameObjectsWaitingForPrefab[resourceName] = new List<GameObject>();
        }
        // An object is listed once per resource name even if it is requested again; the load call
        // still repeats.
        if (!_gameObjectsWaitingForPrefab[resourceName].Contains(gameObject))
            _gameObjectsWaitingForPrefab[resourceName].Add(gameObject);

        _resourceManager.LoadResource(resourcePack);
    }

    /// <summary>
    /// Applies the now-loaded prefab to every object waiting for this name, then forgets the name,
    /// so a later message for it does nothing.
    /// </summary>
    private void UpdatePrefabs(string resourceName, GameEntity entity)
    {
        // if we've got entries - apply them
        if (_gameObjectsWaitingForPrefab.ContainsKey(resourceName))
        {
            var prefab = _prefabRepo.GetEntry(resourceName);
            foreach (var go in _gameObjectsWaitingForPrefab[resourceName])
            {
                // Destroyed Unity objects compare equal to null, so objects destroyed while
                // waiting are skipped.
                if (go == null)
                    continue;
                // The entity is read from the nearest GameEntityComponent on the object or its
                // ancestors.
                ApplyPrefab(go, prefab, go.GetComponentInParent<GameEntityComponent>().GameEntity);
            }
            _gameObjectsWaitingForPrefab.Remove(resourceName);
        }
    }

    /// <summary>
    /// Applies the prefab at once when the repository already holds it; otherwise defers the work
    /// through the resource pack.
    /// </summary>
    protected void TryToApplyPrefab(GameObject gameObject, string resourceName, string resourcePack, GameEntity entity)
    {
        if (_prefabRepo.Contains(resourceName))
            ApplyPrefab(gameObject, _prefabRepo.GetEntry(resourceName), entity);
        else
            QueryResourcePackForPrefab(gameObject, resourceName, resourcePack);
    }

    /// <summary>
    /// Attaches a pooled prefab instance to the entity's object, wires it to the entity, and
    /// notifies the entity's render listeners.
    /// </summary>
    protected void ApplyPrefab(GameObject gameObject, GameObject prefab, GameEntity entity)
    {
        // instantiate prefab and add to current go
        var instance = _gameObjectPool.GetPrefabInstance(prefab);
        // The name must equal the prefab's name: RemoveVisuals destroys the agent pool by this
        // name, and CustomizePrefab derives the animation bundle and skin lookup from it.
        instance.name = prefab.name;

        instance.transform.parent = gameObject.transform;
        // Pooled instances are reset to sit exactly on the parent, whatever transform they carried
        // before.
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localRotation = Quaternion.identity;

        instance.transform.localScale = Vector3.one;

        CustomizePrefab(instance, entity);

        (entity.Renderer as MeshRenderModule).PrefabInstance = instance;

        var visualBinding = instance.GetComponent<VisualGameEntityBinding>();
        if (visualBinding != null)
        {
            // A pooled instance can still be bound to the entity it served earlier, so that
            // binding is cleared before the new entity is set.
            visualBinding.ClearEntity();
            visualBinding.Entity = entity;
        }

        // clear collision triggers from pool objects
        foreach (var collisionTrigger in instance.GetComponentsInChildren<EntityPlayerCollisionTrigger>())
        {
            collisionTrigger.ClearEntity();
        }

        // Pattern textures are refreshed only when the entity's park object data defines patterns.
        if (entity.HasModule<ParkObjectDataProvider>() &&
        (entity.GetModule<ParkObjectDataProvider>()).Data.Patterns != null)
        {
            // refresh pattern
            foreach (var drop in gameObject.GetComponentsInChildren<PatternDropHandler>())
            {
                drop.RefreshTextures(string.Empty);
            }
        }
        // call render listeners
        entity.GetModules<IRenderListenerModule>().ToList().ForEach(each => each.OnRendererInit());
    }

    /// <summary>
    /// Customizes prefab: finds all specific spots (attachments, interaction points) and initializes them
    /// </summary>
    /// <param name="instance">Instance of a prefab that is being customized.</param>
    /// <param name="entity">Entity to link</param>
    protected virtual void CustomizePrefab(GameObject instance, GameEntity entity)
    {
        // Links each component the prefab carries to the entity: animation event handler,
        // attachment controllers, interaction points and auto-animator.
        var entityAnimationHandler = instance.GetComponent<IAnimationEventHandler>();
        if (entityAnimationHandler != null)
        {
            entityAnimationHandler.Entity = entity;
        }

        if (entity.HasModule<AttachmentModule>())
        {
            entity.GetModule<AttachmentModule>()
                .InitAttachmentContollers(instance.GetComponentsInChildren<AttachmentController>());
        }

        if (entity.HasModule<EntityInteractionModule>())
        {
            var points = instance.GetComponentsInChildren<InteractionPoint>();
            entity.GetModule<EntityInteractionModule>().InteractionPoints = points;
        }

        var autoAnimator = instance.GetComponent<AutoAnimationController>();
        if (autoAnimator != null)
        {
            // Default bundle id is the instance name without "_prefab", so "bench_prefab" gives
            // "bench". It is replaced when the definition has a component whose skin equals the
            // instance name and whose animationBundleId is not empty.
            var bundleId = instance.name.Replace("_prefab", string.Empty);

            var gameObjectDefinition = entity.GetModule<GameObjectDefinition>();
            var componentRef = gameObjectDefinition.Components.FirstOrDefault(e => e.skin == instance.name);

            if (componentRef != null && !string.IsNullOrEmpty(componentRef.animationBundleId))
            {
                bundleId = componentRef.animationBundleId;
            }

            var provider = _animationRepository.GetAnimationResourceProvider(bundleId);
            if (entity.HasModule<GalsaNia.Quatatia.Modules.Player.PlayerModule>())
            {
                autoAnimator.Initialize(
                    instance.GetComponent<IAnimationPlayer>(),
                    provider, new SimpleAutoAnimationFilter());
            }
            // Animal entities get a provider keyed by the park object's GameObjectType and an
            // animal-specific filter. All other entities fall to the else branch, with the bundle
            // provider and a simple filter.
            if (entity.HasModule<GalsaNia.Quatatia.Modules.Animals.Park.AnimalDataProvider>())
            {
                autoAnimator.Initialize(
                    instance.GetComponent<IAnimationPlayer>(),
                    _animationRepository.GetAnimationResourceProvider(entity.GetModule<ParkObjectDataProvider>().GameObjectType),
                    new GalsaNia.Quatatia.Modules.Animals.AnimalAnimationFilter(
                        entity.GetModule<GalsaNia.Quatatia.Modules.Animals.Park.AnimalDataProvider>()
                    )
                    );
            }
            else
            {
                autoAnimator.Initialize(
                    instance.GetComponent<IAnimationPlayer>(),
                    provider, new SimpleAutoAnimationFilter());
            }
            // add animation module for agents
            AnimationModule animModule;
            // Reuses the entity's existing AnimationModule or adds a new one, and either way hands
            // it the auto-animator.
            if (entity.HasModule<AnimationModule>())
            {
                animModule = entity.GetModule<AnimationModule>();
            }
            else
            {
                animModule = new AnimationModule();
                entity.AddModule(animModule);
            }
            // provide it with controller
            animModule.Controller = autoAnimator;

            // execute animation-related commands
            var info = (entity.Renderer as MeshRenderModule).GetStateInfo(entity.Renderer.State);
            // Replays the current renderer state's visual state and animation on the new instance,
            // each followed by the state's NextState. Empty or null strings are skipped.
            if (info != null)
            {
                if (info.VisualState != null && info.VisualState != string.Empty)
                {
                    animModule.SetVisualState(info.VisualState, info.NextState);
                }
                if (info.Animation != null && info.Animation != string.Empty)
                {
                    animModule.PlayAnimation(info.Animation, info.NextState);
                }
            }
        }
    }
    #endregion
}
