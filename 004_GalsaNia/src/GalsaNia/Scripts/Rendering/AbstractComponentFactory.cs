/*
 * Turns a GameObjectComponentRef into visuals by passing its resource pack and skin to an
 * IVisualElementFactory. It then switches the entity's renderer to a "shadow" state when the
 * entity's cell is not unlocked and the renderer offers that state. ObjectComponentFactory mirrors
 * the visual for any positive rotation.
 */
using GalsaNia.Quatatia.Park;
using GalsaNia.Core.Game.Entities;
using UnityEngine;


using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Core.Service;

namespace GalsaNia.Scripts.Rendering
{
    public abstract class AbstractComponentFactory : IComponentFactory
    {
        protected IVisualElementFactory factory;

        public AbstractComponentFactory(IVisualElementFactory factory)
        {
            this.factory = factory;
        }

        public void CreateVisualObject(GameObject gameObject, bool flipped, GameObjectComponentRef componentref, GameEntity entity)
        {
            factory.CreateVisualElement(gameObject, componentref.resourcePack, flipped, componentref.skin, entity);
            // This runs after the visual is created, so a locked cell overrides the entity's
            // existing state; an IExtensionManager must be registered with the service locator.
            bool isUnlocked = ServiceLocator.Instance.GetService<IExtensionManager>().IsPositionUnlocked(entity.Spatial.Cell.X, entity.Spatial.Cell.Y);
            if (!isUnlocked && entity.Renderer.HasState("shadow"))
            {
                entity.Renderer.State = "shadow";
            }
        }

        public abstract void CreateComponent(GameObject gameObject, GameEntity entity, GameObjectComponentRef componentref);
    }

    public class ObjectComponentFactory : AbstractComponentFactory
    {
        public ObjectComponentFactory(IVisualElementFactory factory) : base(factory)
        {
        }

        public override void CreateComponent(GameObject gameObject, GameEntity entity, GameObjectComponentRef componentref)
        {
			CreateVisualObject(gameObject, entity.Spatial.Rotation > 0, componentref, entity);
        }
    }
}
