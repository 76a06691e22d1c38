/*
 * Renders park entities on the "GameObject" layer and acts as its own IVisualElementFactory,
 * published through the static Instance. Visuals come from the entity's GameObjectDefinition:
 * components whose state equals the renderer's current state, or, if none match, those with no
 * state. Each component goes to a factory chosen by its type, which calls back into
 * CreateVisualElement to apply a prefab. Path blockers in a prefab block when it is customised and
 * unblock before it is removed.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Scripts.Rendering;
using GalsaNia.Quatatia.Modules.Animation;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain;
using System.Collections.Generic;
using UnityEngine;



using GalsaNia.Core.Service;

internal class ParkRenderComponent : EntityRenderComponent, IVisualElementFactory
{
    public static IVisualElementFactory Instance;
    private Dictionary<string, IComponentFactory> _componentFactories = new Dictionary<string, IComponentFactory>();

    protected override void Init()
    {
        base.Init();
        _componentFactories["object"] = new ObjectComponentFactory(this);
        // Both types share one ObjectComponentFactory instance.
        _componentFactories["animatedobject"] = _componentFactories["object"];
        _layerName = "GameObject";
        // Instance refers to whichever component ran Init last.
        Instance = this;
    }

    protected override void PrepareRemoveVisual(GameObject go)
    {
        base.PrepareRemoveVisual(go);
        PathBlockerComponent[] components = go.GetComponentsInChildren<PathBlockerComponent>();
        foreach (PathBlockerComponent component in components)
        {
            // Unblocking before removal releases the path cells the object held.
            component.UnblockPath();
        }
    }

    protected override void CustomizePrefab(GameObject instance, GameEntity entity)
    {
        base.CustomizePrefab(instance, entity);
        PathBlockerComponent[] components = instance.GetComponentsInChildren<PathBlockerComponent>();
        foreach (PathBlockerComponent component in components)
        {
            // VisualStateBlockerComponent ignores this call unless its state condition is already
            // active.
            component.BlockPath();
        }

        SyncedAnimationController[] syncedAnimations = instance.GetComponentsInChildren<SyncedAnimationController>();
        foreach (SyncedAnimationController ctrl in syncedAnimations)
        {
            // Each synced animation receives the entity it belongs to.
            ctrl.Init(entity);
        }
    }

    protected override void RecreateVisuals(GameObject gameObject, GameEntity entity)
    {
        var foundMatchingState = false;

        var gameObjectModule = entity.GetModule<GameObjectDefinition>();
        if (gameObjectModule != null)
        {
            // try to find an exact match for the current state
            foreach(var component in gameObjectModule.Components)
            {
                // Every exact match is created, not only the first.
                if (component.state == entity.Renderer.State)
                {
                    CreateComponent(gameObject, entity, component);
                    foundMatchingState = true;
                }
            }
           
            // if there was no exact match for the current state, 
            // create those components that don't specify a state
            if (!foundMatchingState)
            {
                foreach(var component in gameObjectModule.Components)
                {
                  // Components tied to some other state are skipped.
                  if (component.state == null)
                    {
                        CreateComponent(gameObject, entity, component);
                    }
                }
            }
        }
    }

    private void CreateComponent(GameObject gameObject, GameEntity entity, GameObjectComponentRef componentref)
    {
        string componentType = componentref.type;

        // Types with no registered factory are skipped without error.
        if (_componentFactories.ContainsKey(componentType))
        {
            _componentFactories[componentType].CreateComponent(gameObject, entity, componentref);
        }
    }

    public void CreateVisualElement(GameObject gameObject, string resourcePack, bool flipped, string spriteName, GameEntity entity)
    {
        TryToApplyPrefab(gameObject, spriteName, resourcePack, entity);
    }
}
