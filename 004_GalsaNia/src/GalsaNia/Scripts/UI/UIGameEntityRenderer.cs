/*
 * Builds a static GameObject that shows one game object definition in the UI, given a type string
 * and an id. It gives a fresh GameEntity a spatial module, a mesh render module tied to the
 * message bus, and a stub that reports the type and id as the entity's type and template name. It
 * then looks up the definition and creates through ObjectComponentFactory only its stateless
 * "object" or "agent" components. TemplateNameProviderStubModule is that stub, and
 * GameEntityViewConfig simply pairs a GameObject with a Camera.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Scripts.Rendering;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Factories;


using UnityEngine;

namespace GalsaNia.Scripts.UI
{
    public static class UIGameEntityRenderer
    {
        public static GameObject CreateGameObject(string type, string id)
        {
            IServiceLocator serviceLocator = ServiceLocator.Instance;
            IGameObjectDefinitionRepositoryManager service = serviceLocator.GetService<IGameObjectDefinitionRepositoryManager>();

            GameEntity gameEntity = new GameEntity();
            gameEntity.Spatial = new SimpleSpatialModule(gameEntity);
            gameEntity.Renderer = new MeshRenderModule(serviceLocator.GetService<IMessageBus>());
            gameEntity.AddModule(new TemplateNameProviderStubModule(EnumConverter<GameEntityType>.Convert(type, false), id));

            GameObjectDefinition goDef = service.GetGameObjectDefinition(type, id);

            ObjectComponentFactory factory = new ObjectComponentFactory(ParkRenderComponent.Instance);
            // The name joins the parts with dots, so type "object" and id "bench" give
            // "ui.object.bench".
            GameObject gameObject = new GameObject("ui." + type + "." + id);
            gameObject.isStatic = true;
            gameObject.AddComponent<GameEntityComponent>().GameEntity = gameEntity;

            foreach (GameObjectComponentRef comp in goDef.Components)
            {
                // Components that carry a state, or whose type is anything other than object or
                // agent, are skipped.
                if (comp.state == null && (comp.type == "object" || comp.type == "agent"))
                {
                    factory.CreateComponent(gameObject, gameEntity, comp);
                }
            }
            // Enumerating a Transform visits only its direct children. Each child is moved to the
            // parent's origin so that the model sits where the root is placed.
            foreach (Transform transform in gameObject.transform)
            {
                transform.localPosition = Vector3.zero;
            }
            return gameObject;
        }
    }

    public class TemplateNameProviderStubModule : IGameEntityModule, ITemplateNameProviderModule
    {
        private GameEntityType _type;

        private string _templateIdentifier;

        public GameEntityType GameEntityType
        {
            get { return _type; }
        }

        /// <summary>
        /// The constructor leaves Owner unset; it holds whatever a caller assigns.
        /// </summary>
        public GameEntity Owner { get; set; }

        public string TemplateName
        {
            get {
                return _templateIdentifier;
            }
        }

        public TemplateNameProviderStubModule(GameEntityType type, string templateIdentifier)
        {
            this._type = type;
            this._templateIdentifier = templateIdentifier;
        }
    }

    public class GameEntityViewConfig
    {
        public GameObject GameObject
        {
            get;
            set;
        }

        public Camera Camera
        {
            get;
            set;
        }
    }
}
