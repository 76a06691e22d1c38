/*
 * Entity module for the advisor. It holds the advisor's data, keeps the static Instance pointing
 * at the advisor most recently attached to an owner, and shows or hides the advisor's prefab to
 * follow the entity state. Assigning Owner calls SetInstance, which deregisters the previous
 * instance's dialogue speakers before it registers this owner's speakers. Visibility changes are
 * ignored until OnRendererInit, which then applies whatever state the entity already has.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Terrain;

namespace GalsaNia.Quatatia.Modules.Advisor
{
    public class AdvisorModule : IGameEntityModule, IGameEntityStateListener, IRenderListenerModule, IUniqueEntity
    {
        /// <summary>
        /// Points at the advisor module whose Owner was set most recently. Commands, actions and
        /// conditions reach the advisor through it.
        /// </summary>
        public static AdvisorModule Instance;

        private IAdvisor _advisorData;

        /// <summary>
        /// Set by OnRendererInit. Until then the renderer's prefab is not touched, so state changes
        /// are skipped.
        /// </summary>
        private bool _rendererInitialized;
        private IDialogueManager _dialogueManager;
        private GameEntity _owner;

        public AdvisorModule(AnimationModule animationModule, IAdvisor advisorData, IDialogueManager dialogueManager)
        {
            _advisorData = advisorData;
            _dialogueManager = dialogueManager;
        }

        public GameEntity Owner
        {
            get { return _owner; }
            set
            {
                _owner = value;
                if (_owner != null)
                {
                    SetInstance();
                }
            }
        }

        public IAdvisor Data
        {
            get { return _advisorData; }
        }

        public void SetInstance()
        {
            // When a previous instance with an owner exists, its speakers are deregistered first.
            if (Instance != null && Instance.Owner != null)
            {
                foreach (var speaker in Instance.Owner.GetModules<IDialogueSpeaker>())
                {
                    _dialogueManager.DeregisterDialogueSpeaker(speaker);
                }
            }

            Instance = this;

            // Only speaker modules already on the entity at this moment are registered.
            foreach (var speaker in Owner.GetModules<IDialogueSpeaker>())
            {
                _dialogueManager.RegisterDialogueSpeaker(speaker);
            }
        }

        /// <summary>
        /// Toggles the whole prefab instance, which requires Owner.Renderer to be a
        /// MeshRenderModule.
        /// </summary>
        public void Hide()
        {
            ((MeshRenderModule) Owner.Renderer).PrefabInstance.SetActive(false);
        }

        public void Show()
        {
            ((MeshRenderModule) Owner.Renderer).PrefabInstance.SetActive(true);
        }

        #region IGameEntityStateListener

        public void OnEntityStateChanged(GameEntityState oldState, GameEntityState newState)
        {
            if (!_rendererInitialized)
            {
                return;
            }
            // States other than Hidden and Active leave visibility unchanged.
            if (newState == GameEntityState.Hidden)
            {
                Hide();
            }
            else if (newState == GameEntityState.Active)
            {
                Show();
            }
        }

        #endregion IGameEntityStateListener

        #region IRenderListenerModule

        public void OnRendererInit()
        {
            _rendererInitialized = true;
            if (Owner.CurrentState == GameEntityState.Hidden)
            {
                Hide();
            }
            else if (Owner.CurrentState == GameEntityState.Active)
            {
                Show();
            }
        }

        #endregion IRenderListenerModule

        public void AllUniquesUpdated()
        {
        }
    }
}
