/*
 * Renders agent entities as children of this component's transform and drives their per-tick
 * behaviour. Init registers the component with ActorFactory and maps the component type string
 * "agent" to an object component factory. RecreateVisuals uses that map to build each of an
 * entity's components whose state matches the renderer's current state. CustomizePrefab connects a
 * fresh prefab instance to the entity's modules: its material, attachments, agent controller,
 * camera follow and animation controller. TimedUpdate advances every child agent before the base
 * update runs, and a park switch first cancels each child agent's current job.
 */
using System.Collections.Generic;
using GalsaNia.Animations;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.Attachment;
using GalsaNia.Quatatia.Modules.Combat;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Scripts.Actors;
using GalsaNia.Scripts.Rendering;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Park;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agents
{
    internal class AgentRenderComponent : EntityRenderComponent, IActorFactoryConfig, IVisualElementFactory
    {
        public Material AdditiveSpriteMaterial;

        public Material ColoredSpriteMaterial;

        /// <summary>
        /// Keyed by the type string of a component reference. Only "agent" is registered, in Init,
        /// and a type without an entry is skipped by CreateComponent.
        /// </summary>
        private readonly Dictionary<string, IComponentFactory> _componentFactories = new Dictionary<string, IComponentFactory>();

        private enum ParticleSpeed
        {
            standard = 1,
            deselected = 3
        }

        public GameObject DudePrefab { get { return null; } }

        /// <summary>
        /// Public fields so the lists can be filled in the Unity inspector. The IList properties
        /// below return these same lists; the as-cast succeeds whenever a field holds a list,
        /// because List&lt;Color&gt; implements IList&lt;Color&gt;.
        /// </summary>
        public List<Color> _HairColors = new List<Color>();

        public List<Color> _SkinColors = new List<Color>();

        public List<Color> _ClothColors = new List<Color>();

        public IList<Color> HairColors { get { return this._HairColors as IList<Color>; } }

        public IList<Color> SkinColors { get { return this._SkinColors as IList<Color>; } }

        public IList<Color> ClothColors { get { return this._ClothColors as IList<Color>; } }

        private ICombatManager _combatManager;

        protected override void Init()
        {
            base.Init();
            ActorFactory.SetFactoryConfig(this);

            _componentFactories["agent"] = new ObjectComponentFactory(this);
            _layerName = "Agent";
            // Cached here because AdvanceAgent checks it for every child on every tick.
            _combatManager = _serviceLocator.GetService<ICombatManager>();
        }

        protected override void OnStartSwitch(ParkSwitchingMessage msg)
        {
            // Children without a GameEntityComponent, or whose entity has no AgentModule, are left
            // untouched; the others have their job cancelled before the base switch handling runs.
            foreach (Transform child in transform)
            {
                GameEntityComponent entity = child.gameObject.GetComponent<GameEntityComponent>();
                if (entity != null)
                {
                    GameEntity gameEntity = entity.GameEntity;
                    if (gameEntity.HasModule<AgentModule>())
                    {
                        gameEntity.GetModule<AgentModule>().CancelCurrentJob();
                    }
                }
            }

            base.OnStartSwitch(msg);
        }

        protected override void RecreateVisuals(GameObject gameObject, GameEntity entity)
        {
            GameObjectDefinition definition = entity.GetModule<GameObjectDefinition>();
            if (definition != null)
            {
                foreach (GameObjectComponentRef componentref in definition.Components)
                {
                    // Only references whose state equals the renderer's current state are built,
                    // so an entity gets just the components for the state it is in now.
                    if (componentref.state == entity.Renderer.State)
                        CreateComponent(gameObject, entity, componentref);
                }
            }
        }

        private void CreateComponent(GameObject gameObject, GameEntity entity, GameObjectComponentRef componentref)
        {
            var type = componentref.type;
            // A type with no registered factory is skipped silently rather than raising an error.
            if (_componentFactories.ContainsKey(type))
                _componentFactories[type].CreateComponent(gameObject, entity, componentref);
        }

        public void CreateVisualElement(GameObject gameObject, string resourcePack, bool flipped, string spriteName, GameEntity entity)
        {
            // The flipped flag is not passed on; the prefab is chosen by sprite name and resource
            // pack alone.
            TryToApplyPrefab(gameObject, spriteName, resourcePack, entity);
            return;
        }

        protected override void CustomizePrefab(GameObject instance, GameEntity entity)
        {
            base.CustomizePrefab(instance, entity);

            // Animals keep their shared material. Every other entity gets its own copy, because
            // new Material clones it, so the shader swap and later recolouring touch only this
            // instance.
            if (!entity.HasModule<AnimalDataProvider>())
            {
                SkinnedMeshRenderer smr = instance.GetComponentInChildren<SkinnedMeshRenderer>();
                Material material = smr.sharedMaterial;
                material = new Material(material);
                material.shader = Shader.Find("KA Base/Dude");
                smr.material = material;

                // The colour scheme module receives the copied material, so recolouring it affects
                // only this entity.
                if (entity.HasModule<ColorSchemeModule>())
                    entity.GetModule<ColorSchemeModule>().ColorableMaterial = material;
            }

            if (entity.HasModule<AttachmentModule>())
                entity.GetModule<AttachmentModule>().SetAnimationRepository(_animationRepository);

            if (entity.HasModule<AgentModule>()) 
            {
                AgentModule agent = entity.GetModule<AgentModule>();
                // The controller is searched for among the instance's children. When none is
                // found, the agent's Controller becomes null and no entity is assigned to it.
                agent.Controller = instance.GetComponentInChildren<IAgentController>();
                if (agent.Controller != null)
                    agent.Controller.Entity = entity;
            }

            if (entity.HasModule<PlayerModule>())
            {
                // A player entity makes the camera singleton follow this instance's transform.
                DudeCam.Instance.DudeFollow = instance.transform;
                DudeCam.Instance.Follow = instance.transform;
            }

            // Looked up on the root object only, not on its children. If it is null, that null is
            // still stored in the animation module.
            AutoAnimationController visuals = instance.GetComponent<AutoAnimationController>();

            if (entity.HasModule<AnimationModule>())
                entity.GetModule<AnimationModule>().Controller = visuals;

            // Offsets the model by 0.5 on x and -0.5 on z inside its parent and turns it 180
            // degrees about y.
            instance.transform.localPosition = new Vector3(0.5f, 0f, -0.5f);
            instance.transform.localRotation = Quaternion.Euler(0,180,0);
        }

        public override bool TimedUpdate(float dtime)
        {
            // Agents advance before the base update runs, so the base logic runs after this tick's
            // agent advances.
            UpdateAgents(dtime);        
            return base.TimedUpdate(dtime);
        }
            
        private void UpdateAgents(float dtime)
        {
            foreach (Transform child in transform)
            {
                GameEntityComponent entity = child.gameObject.GetComponent<GameEntityComponent>();
                if (entity != null)
                {
                    GameEntity gameEntity = entity.GameEntity;

                    AdvanceAgent(gameEntity, child.gameObject, dtime);
                }
            }
        }

        private void AdvanceAgent(GameEntity entity, GameObject gameObject, float dtime)
        {
            // While combat is active, only entities carrying an ICombatant module advance; all
            // others stay frozen until combat ends.
            if (_combatManager.CombatActive && !entity.HasModule<ICombatant>())
                return;

            AgentModule agent = entity.GetModule<AgentModule>();

            // Entities without an AgentModule, or not in the Active state, are skipped.
            if (agent != null && entity.CurrentState == GameEntityState.Active)
            {
                agent.Advance(dtime);
            }
        }
    }
}
