/*
 * Fishing-spot entity module that keeps the spot's look and pin in step with its cooldown and with
 * whether its cell is unlocked. RefreshState runs on park-handled and park-switched messages, on
 * renderer init and on every simulation update. It sets the renderer state to active once the
 * cooldown has expired, and otherwise to inactive with the pin hidden. A click or a player
 * entering the trigger acts only when the spot is off cooldown and not in shadow. A click also
 * checks energy and the needed tool, then publishes StartFishingMessage, which FishingModule turns
 * into a fishing session.
 */
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Fishing.Messages;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.WebServices.Batches;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Fishing
{
    public class FishingSpotDataProvider : ParkObjectDataProvider<VOFishingSpotTemplate, VOFishingSpot>, System.IDisposable, IPlayerTriggerHandler, IEntityClickedModule, IHittableEntity, IRenderListenerModule, ISimulationListener, IPinActionHandler
    {
        /// <summary>
        /// The pin lives forever and stays after a click; CommitPinAction matches this same field
        /// with ==.
        /// </summary>
        protected readonly PinConfig PIN_FISHING = new PinConfig(pinType: "fishing_pin", pinBaseType: PinBaseType.Info, lifeTime: float.PositiveInfinity)
        {
            PinBaseType = PinBaseType.Info,
            IconName = "icon_tool_fishing_rod",
            OffsetY = 20,
            RemoveOnClick = false
        };

        private IMessageBus _bus;
        private System.Collections.Generic.List<MessageSubscriptionToken> _tokens;
        private PinModule _pm;
        private IToolsManager _toolsManager;
        private EnergyEntityModule _energyModule;
        private GalsaNia.Quatatia.Modules.Extension.IExtensionManager _extensions;

        public FishingSpotDataProvider(GameEntity owner, VOFishingSpotTemplate template, VOFishingSpot data, IBatchManager batchManager, IMessageBus bus, IToolsManager toolsManager, EnergyEntityModule energyModule, GalsaNia.Quatatia.Modules.Extension.IExtensionManager extensions)
            : base(owner, template, data, GameEntityTypeStone.FISHING_SPOTS, batchManager)
        {
            this._bus = bus;
            this._toolsManager = toolsManager;
            this._extensions = extensions;
            this._energyModule = energyModule;

            _tokens = new System.Collections.Generic.List<MessageSubscriptionToken>();
            _tokens.Add(_bus.Subscribe<CompleteParkHandledMessage>(OnParkHandled));
            _tokens.Add(_bus.Subscribe<ParkSwitchedMessage>(OnParkSwitched));
        }

        /// <summary>
        /// Looked up lazily because the factory adds the PinModule to the entity after this
        /// provider is built, so it is not there yet at construction.
        /// </summary>
        private PinModule _pinModule
        {
            get {
                if (_pm == null) { _pm = Owner.GetModule<PinModule>(); }
                return _pm;
            }
        }

        private void OnParkHandled(CompleteParkHandledMessage obj)
        {
            RefreshState();
        }

        private void OnParkSwitched(ParkSwitchedMessage obj)
        {
            RefreshState();
        }

        public void OnRendererInit()
        {
            RefreshState();
        }

        /// <summary>
        /// The renderer state is written only when it changes, and the pin is hidden just on the
        /// switch to inactive.
        /// </summary>
        public void RefreshState()
        {
            if (Data.CooldownTime.GetRemainingSeconds() <= 0)
            {
                if (Owner.Renderer.State != "active") { Owner.Renderer.State = "active"; }
            }
            else
            {
                if (Owner.Renderer.State != "inactive") {
                    _pinModule.HidePin(PIN_FISHING);
                    Owner.Renderer.State = "inactive";
                }
            }
        }

        public void CommitPinAction(PinConfig pinConfig)
        {
            if (pinConfig == PIN_FISHING)
            {
                this.Owner.GetModule<EntityInteractionModule>().Interact(InteractionType.MoveAndClick);
            }
        }

        /// <summary>
        /// The checks run in this order: cooldown and shadow, energy, then tool. A missing tool is
        /// shown to the player, and the method returns true only when the start message was
        /// published.
        /// </summary>
        public bool EntityClicked(bool ownPark)
        {

            if (Data.CooldownTime.GetRemainingSeconds() <= 0 && !InShadows)
            {
                if (!_energyModule.EnoughEnergy(this.Template.EnergyNeeded, true))
                {
                    return false;
                }
                if (this._toolsManager.GetSlotForActivityType(this.Template.ActivityTypes) == null)
                {
                    this._toolsManager.VisualizeMissingTool(Template.ActivityTypes, Owner);
                    return false;
                }
                // Start fishing!
                _pinModule.HidePin(PIN_FISHING);
                var renderer = (Owner.Renderer as MeshRenderModule);
                _bus.Publish<StartFishingMessage>(new StartFishingMessage(this, renderer.PrefabInstance.transform.position));
                return true;
            }
            return false;
        }

        public UnityEngine.Vector3 GetPosition()
        {
            return (Owner.Renderer as MeshRenderModule).PrefabInstance.transform.position;
        }

        /// <summary>
        /// Disposing each token ends the two bus subscriptions; the list is then set to null, so a
        /// second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_tokens != null)
            {
                foreach (var item in _tokens)
                {
                    item.Dispose();
                }                
            }
            _tokens = null;
        }

        public void AdvanceSimulation(ParkState state) { }
        public void UpdateSimulation() { RefreshState(); }

        /// <summary>
        /// Only the cell's X and Y are passed to the extension manager; Z plays no part.
        /// </summary>
        public bool InShadows
        {
            get
            {
                return !this._extensions.IsPositionUnlocked(Owner.Spatial.Cell.X, Owner.Spatial.Cell.Y);
            }
        }

        public void OnPlayerEnterTrigger()
        {
            if (Data.CooldownTime.GetRemainingSeconds() <= 0 && !InShadows)
            {
                _pinModule.ShowPin(PIN_FISHING);
            }
        }

        public void OnPlayerExitTrigger()
        {
            _pinModule.HidePin(PIN_FISHING);
        }

        /// <summary>
        /// The spot takes hits only when its activity types are not NONE, a matching tool is
        /// equipped, catchables remain and the cell is not in shadow.
        /// </summary>
        public bool HandlesHit()
        {
            return !this.Template.ActivityTypes.Contains(ActivityType.NONE) && this._toolsManager.GetEquipmentSlotIfCorrect(this.Template.ActivityTypes) != null && Data.Catchables.Count > 0 && !InShadows;
        }

        public bool UseTool
        {
            get{ return false; }
        }

        public bool NeedsTool
        {
            get { return true; }
        }

        public void OnHit(Vector3 hitPosition)
        {

        }

        /// <summary>
        /// Energy is checked with false here, whereas EntityClicked passes true for the same check.
        /// </summary>
        public bool BlockHits()
        {
            return !this._energyModule.EnoughEnergy(this.Template.EnergyNeeded, false);
        }
        
    }
}
