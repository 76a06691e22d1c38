/*
 * Shared factory that turns a park object template plus its data into a game entity. Templates are
 * looked up by id in a TemplateRepository, and a GameObjectDefinition must be stored under the
 * same id before an entity can be built. CreateEntity sets up renderer and spatial state from the
 * data, then calls the AddModules and ModifyEntity hooks that subclasses override. Last, it
 * registers every dialogue provider module with the dialogue manager. ModifyData runs only for
 * entities created from a template id, which is where subclasses fill defaults into fresh data.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Upgrades;
using GalsaNia.Quatatia.Modules.DailyMap.Portal;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.WebServices.Batches;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Quatatia.Park.Factories
{
    public class GenericFactory<TTemplate, TData> : IGameObjectDefinitionRepository, IQuataTiaEntityFactory where TTemplate : VOParkObjectTemplate where TData : VOParkObject, new()
    {
        protected IMessageBus _messageBus;
        private string _resourcePrefix;
        protected Dictionary<string, GameObjectDefinition> _gameObjectDefinitions;
        protected IBatchManager _executionBatchManager;
        private TemplateRepository<TTemplate> _templates;
        protected ISoundManager _soundManager;
        protected IDialogueManager _dialogueManager;
        protected IInstanceManager _instanceManager;
        /// <summary>
        /// Layer given to every renderer this factory creates; subclasses can change it before
        /// entities are built.
        /// </summary>
        protected string _layerName = "GameObject";

        public GenericFactory(IMessageBus messageBus, string resourcePrefix, IBatchManager executionBatchManager, ISoundManager soundManager, IDialogueManager dialogueManager, IInstanceManager instanceManager)
        {
            _messageBus = messageBus;
            _resourcePrefix = resourcePrefix;
            _executionBatchManager = executionBatchManager;
            _gameObjectDefinitions = new Dictionary<string, GameObjectDefinition>();
            _templates = new TemplateRepository<TTemplate>();
            _soundManager = soundManager;
            _dialogueManager = dialogueManager;
            _instanceManager = instanceManager;
        }

        public TemplateRepository<TTemplate> Templates
        {
            get { return _templates; }
        }

        /// <summary>
        /// Stores or replaces the definition for the id; CreateEntity builds nothing for a template
        /// id absent here.
        /// </summary>
        public void ConditionallyAddGameObjectDefinition(string id, GameObjectDefinition def)
        {
            _gameObjectDefinitions[id] = def;
        }

        public GameObjectDefinition GetGameObjectDefinition(string id)
        {
            GameObjectDefinition def = null;
            // A missing id throws a plain Exception here, while CreateEntity logs and returns null
            // for the same case.
            if (!_gameObjectDefinitions.TryGetValue(id, out def))
                throw new Exception("GameObjectDefinition not found for:" + id);

            return def;
        }

        public virtual bool BuildsFromConstructionCategory(ConstructionCategory category){
            return false;
        }
            

        public virtual GameEntity CreateNewEntityByTemplateId(string templateId, MongoId forcedId = null)
        {
            var template = _templates.GetTemplate(templateId.ToString());
            if (template == null)
            {
                Logger.Log("Missing Template! : " + templateId, LogLevel.ERROR);
                throw new KeyNotFoundException("No template found for template id " + templateId);
            }

            // Fresh data gets a newly created MongoId unless forcedId is given, a rotation of 0
            // and a scale of 1. Passing isNew makes CreateEntity run ModifyData on it.
            return CreateEntity(template, new TData() { Id = forcedId == null ? MongoId.CreateNew() : forcedId, Rotation = 0, Scale = 1 }, isNew : true);
        }

        /// <summary>
        /// Builds from existing data: the template comes from data.TemplateId, a missing template
        /// throws without logging, and ModifyData is not run.
        /// </summary>
        public GameEntity CreateEntity(TData data)
        {
            var template = _templates.GetTemplate(data.TemplateId.ToString());
            if (template == null)
            {
                throw new KeyNotFoundException("No template found for template id " + data.TemplateId);
            }
            return CreateEntity(template, data);
        }

        public virtual GameEntity CreateEntity(TTemplate template, TData data, bool isNew = false)
        {
            // Returns null rather than throwing when the definition is missing, so callers get a
            // null entity in that case.
            if (!_gameObjectDefinitions.ContainsKey(template.Id))
            {
                Logger.Log("No gameObject Definition found for " + template.Id, LogLevel.ERROR);
                return null;
            }

            // A scale of zero in the data is treated as 1 and written back into the data.
            if (data.Scale == 0)
                data.Scale = 1;

            if (isNew) { ModifyData(template, data); }

            var def = _gameObjectDefinitions[template.Id];

            var entity = new GameEntity
            {
                Renderer = new MeshRenderModule(_messageBus)
            };
            // The sprite name joins the resource prefix and the template id, so a BuildingFactory
            // template with id mill gets buildings.mill.
            entity.Renderer.SpriteName = _resourcePrefix + "." + template.Id;
            entity.Renderer.Layer = _layerName;
            entity.Spatial = CreateSpatial(entity);

            entity.Spatial.Init(data.cell_x, data.cell_y, def.occupation.Clone(), data.cell_z);

            entity.Spatial.Scale = data.Scale;
            entity.Spatial.Rotation = data.Rotation;
            // The loop bound is re-read from entity.Spatial.Rotation on each pass. With Rotation
            // 180, the tests 0 < 2 and 1 < 2 pass, giving two RotateSnap calls if the value stays
            // 180; a rotation of 45 still gives one call because 0 < 0.5.
            for (int i = 0; i < entity.Spatial.Rotation / 90f; i++)
            {
                entity.Spatial.RotateSnap();
            }

            entity.AddModule(def);
            AddModules(entity, template, data, def);

            // Set before ModifyEntity so an override can replace it, as the decoration factory
            // does.
            entity.CurrentState = GameEntityState.idle;

            ModifyEntity(entity, data);
            // Registration comes last, so dialogue providers added in AddModules or ModifyEntity
            // are all registered.
            foreach (var dialogueProvider in entity.GetModules<IDialogueProvider>()){
                _dialogueManager.RegisterDialogProvider(dialogueProvider);
            }
            return entity;
        }

        protected virtual ISpatialModule CreateSpatial(GameEntity ent)
        {
            return new SpatialModule(ent);
        }

        protected virtual void ModifyData(TTemplate template, TData data)
        {
        }
        protected virtual void ModifyEntity(GameEntity entity, TData data)
        {
        }

        protected virtual void AddModules(GameEntity entity, TTemplate template, TData data, GameObjectDefinition gameObjectDefinition)
        {
            entity.AddModule(new SpatialStatePublisherModule(_messageBus));
            entity.AddModule(new SoundModule(_soundManager));

            foreach (var compRef in gameObjectDefinition.Components)
            {
                // Each component of the definition adds one render state entry; the cast below
                // relies on CreateEntity having set a MeshRenderModule as the renderer.
                var info = new MeshRenderInfo();
                info.RenderState = compRef.state;
                info.VisualState = compRef.visualstate;
                info.Animation = compRef.animation;
                info.NextState = compRef.animationcompletestate;
                info.Effect = compRef.effect;
                (entity.Renderer as MeshRenderModule).AddStateInfo(info);
            }
            entity.AddModule(new EntityInteractionModule(entity, _messageBus, _instanceManager));
        }

        public IEnumerable<VOParkObjectTemplate> GetTemplates()
        {
           return Templates.GetTemplates().Cast<VOParkObjectTemplate>();
        }

        public VOParkObjectTemplate GetTemplate(string templateId)
        {
            return Templates.GetTemplate(templateId.ToString());
        }

        public VOParkObjectTemplate GetTemplateByType(string gameObjectType)
        {
            return Templates.GetTemplateByType(gameObjectType);
        }

        public GameEntity CreateEntity(VOParkObject data)
        {
            // Throws InvalidCastException when the data is a VOParkObject of a subtype other than
            // TData.
            return CreateEntity((TData)data);
        }
    }
}
