/*
 * Entity module that runs a park container: its "closed", "opening" and "open" renderer states,
 * the pins shown as the player approaches, and opening by click, hit or animation event. Clicking
 * a closed, unlocked container that needs a tool selects a matching key, plays "opening" and
 * slaves the container's animation to the player's "default_crateSuccess". Without a needed tool,
 * it plays a kick instead. OnHit runs OpenContainerCommand, shows dust, plays the destroyed sound
 * and hides pins. The renderer state is resynced from Data.open after park handling, park switches
 * and renderer init, and UpdateSimulation returns a stalled opening to closed.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Animations;
using GalsaNia.Animations.Config;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Scripts.Animations;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Animation;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.Containers.Commands;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Extension.Messages;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.WebServices.Batches;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Containers
{
    public class ContainerDataProvider :
        ParkObjectDataProvider<VOContainerTemplate, VOContainer>, 
        IGameEntityModule, 
        IAnimationEventListener,
        IPlayerTriggerHandler,
        IEntityClickedModule, 
        IHittableEntity,
        IRenderListenerModule, 
        ISimulationListener,
        IPinActionHandler, 
        IDisposable
    {
        private IMessageBus _bus;
        private IToolsManager _toolsManager;
        /// <summary>
        /// Tokens for the two bus subscriptions; disposed and set to null in Dispose.
        /// </summary>
        private List<MessageSubscriptionToken> _tokens;
        private IExtensionManager _extensions;
        /// <summary>
        /// Set when a keyed open starts; while true, the approach pins and pin-triggered
        /// interaction are suppressed. UpdateSimulation clears it.
        /// </summary>
        private bool _opening;
        /// <summary>
        /// Counts UpdateSimulation ticks while the container is closed and _opening is set.
        /// </summary>
        private int _openingTimer;

        /// <summary>
        /// CommitPinAction compares pins by reference, so these two instances identify which pin
        /// was used; both stay when clicked.
        /// </summary>
        protected readonly PinConfig UNLOCK_CONTAINER_PIN = new PinConfig("unlock_container_pin", PinBaseType.Info, Single.PositiveInfinity)
        {
            RemoveOnClick = false,
            IconName = "icon_lock"
        };

        protected readonly PinConfig OPEN_CONTAINER_PIN = new PinConfig("open_container_pin", PinBaseType.Info, Single.PositiveInfinity)
        {
            RemoveOnClick = false,
            IconName = "oeffnen"
        };

        /// <summary>
        /// Subscribes during construction, so Dispose must be called to release the subscriptions.
        /// </summary>
        public ContainerDataProvider(  GameEntity owner, VOContainerTemplate template, IBatchManager executionBatchManager, VOContainer data, IMessageBus bus, IToolsManager toolsManager, IExtensionManager extensions) : base(owner, template, data, GameEntityTypeStone.CONTAINERS, executionBatchManager)
        {
            _bus = bus;
            _toolsManager = toolsManager;
            _extensions = extensions;
            _tokens = new List<MessageSubscriptionToken>();
            _tokens.Add(_bus.Subscribe<CompleteParkHandledMessage>(OnParkHandled));
            _tokens.Add(_bus.Subscribe<ParkSwitchedMessage>(OnParkSwitched));
        }

        public bool BlockHits()
        {
            return false;
        }

        /// <summary>
        /// True only while closed and either no tool is needed or an equipment slot matches the
        /// template's activity types.
        /// </summary>
        public bool HandlesHit()
        {
            return (!NeedsTool || _toolsManager.GetEquipmentSlotIfCorrect(Template.activity_types) != null)  && !Data.open;
        }

        /// <summary>
        /// Does nothing once open. Without an AnimationModule the renderer switches to "open" here;
        /// with one, OnOpen sets that state.
        /// </summary>
        public void OnHit(Vector3 hitPosition)
        {
            if (!Data.open)
            {
                if (Owner.HasModule<AnimationModule>())
                {
                    (Owner.GetModule<AnimationModule>().Controller as SlaveAutoAnimationController).AbortAnimationSlaving();
                }
               
                IInventorySlot keySlot = null;
                // Also selects the matching slot; null means the command counts an unkeyed
                // opening.
                keySlot = _toolsManager.GetAndSelectSlotForActivityTypes(Template.activity_types);
                var cmd = new OpenContainerCommand(this, keySlot);
                cmd.Execute();

                if (!Owner.HasModule<AnimationModule>())
                {
                    Owner.Renderer.State = "open";
                }

                // Dust spawns at the center cell's world position plus (0.5, 0, -0.5).
                Vector3 particlePosition = Owner.Spatial.CenterCell.ToWorldPos() + new Vector3(0.5f, 0f, -0.5f);
                var dustEffect = new ParticleVisualEffect(particlePosition, Vector3.zero, "PotDust");
                _bus.Publish(new EffectMessage(this, dustEffect));

                if (Template.SoundDestroyed != null)
                {
                    ServiceLocator.Instance.GetService<ISoundManager>().PlaySound(Template.SoundDestroyed);
                }

                Owner.GetModule<PinModule>().HideAllPins();
            }
        }

        /// <summary>
        /// This handler and OnParkSwitched both map the stored open flag onto the renderer state.
        /// </summary>
        private void OnParkHandled(CompleteParkHandledMessage obj)
        {
            if (Data.open)
            {
                Owner.Renderer.State = "open";
            }
            else
            {
                Owner.Renderer.State = "closed";
            }
        }

        private void OnParkSwitched(ParkSwitchedMessage obj)
        {
            if (Data.open)
            {
                Owner.Renderer.State = "open";
            }
            else
            {
                Owner.Renderer.State = "closed";
            }
        }

        /// <summary>
        /// A second call finds _tokens null and does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_tokens != null)
            {
                foreach (var token in _tokens)
                {
                    token.Dispose();
                }
            }
            _tokens = null;
        }

        /// <summary>
        /// Any activity list that contains ActivityType.NONE means no tool is needed, even if it
        /// holds other types too.
        /// </summary>
        public bool NeedsTool { get { return !Template.activity_types.Contains(ActivityType.NONE); } }
        public bool UseTool { get { return true; } }

        /// <summary>
        /// Returns false when nothing started (open, in shadow, or no key) and true when an opening
        /// or a kick began.
        /// </summary>
        public bool EntityClicked(bool ownPark)
        {
            if (Data.open)
            {
                return false;
            }

            // A container on a locked extension position only publishes a message.
            if (InShadows)
            {
                _bus.Publish(new ParkObjectInShadowUsed(this, this));
                return false;
            }

            IInventorySlot keySlot = null;
            if (NeedsTool)
            {
                keySlot = _toolsManager.GetAndSelectSlotForActivityTypes(Template.activity_types);
                // A selected slot without an item counts as having no key.
                if (keySlot == null || keySlot.Item == null)
                {
                    ShowNegativeFeedback();
                    return false;
                }

                var renderer = (Owner.Renderer as MeshRenderModule);


                // Switches to "opening" only if the renderer defines that state.
                if (renderer.HasState("opening"))
                {
                    renderer.State = "opening";
                }

                _opening = true;
                // Registering here makes the next animation event call OnAnimationEvent, which
                // opens the container via OnHit.
                renderer.PrefabInstance.GetComponent<IAnimationEventHandler>().Register(this);
                // OnOpen runs as the callback of the slaved animation.
                Owner.GetModule<AnimationModule>().SetMasterForNextAnimation(PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.AAC, "default_crateSuccess", OnOpen);
                Owner.GetModule<PinModule>().HideAllPins();
                return true;
            }
            else
            {
                IInventorySlot slot = _toolsManager.GetAndSelectSlotForActivityTypes(new[] { ActivityType.NONE });

                var renderer = (Owner.Renderer as MeshRenderModule);

                if (renderer.HasState("opening"))
                {
                    renderer.State = "opening";
                }
                PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.PlaySpecialAnimation("default_kick", null, false);
                return true;
            }
        }

        /// <summary>
        /// Samples the current clip at time 0 on the prefab and then sets "open", so the model is
        /// first posed at the clip's start.
        /// </summary>
        private void OnOpen(object sender, AutoAnimationEventArgs e)
        {
            var controller = Owner.GetModule<AnimationModule>().Controller;
            if (controller != null)
            {
                var playbackItem = controller.CurrentPlaybackItem;
                if (playbackItem != null)
                {
                    var clip = playbackItem.Clip;
                    if (clip != null)
                    {
                        clip.SampleAnimation((Owner.Renderer as MeshRenderModule).PrefabInstance, 0f);
                    }
                }
            }
            Owner.Renderer.State = "open";
        }

        /// <summary>
        /// Unregisters before OnHit so later animation events are not routed here; OnHit also
        /// ignores containers that are already open.
        /// </summary>
        public void OnAnimationEvent(AnimationEventConfig animationEventConfig)
        {
            (Owner.Renderer as MeshRenderModule).PrefabInstance.GetComponent<IAnimationEventHandler>().UnRegister(this);
            OnHit(Vector3.zero);
        }

        /// <summary>
        /// Shows no pin for containers that are open, in shadow or opening. GetSlotForActivityType
        /// is used here rather than GetAndSelectSlotForActivityTypes.
        /// </summary>
        public void OnPlayerEnterTrigger()
        {
            if (!Data.open && !InShadows && !_opening)
            {
                IInventorySlot keySlot = _toolsManager.GetSlotForActivityType(Template.activity_types);

                // When no tool is needed, the open pin shows even though keySlot is null.
                if (NeedsTool && keySlot == null)
                {
                    Owner.GetModule<PinModule>().ShowPin(UNLOCK_CONTAINER_PIN);
                }
                else
                {
                    Owner.GetModule<PinModule>().ShowPin(OPEN_CONTAINER_PIN);
                }
            }
        }

        public void OnPlayerExitTrigger()
        {
            Owner.GetModule<PinModule>().HidePin(UNLOCK_CONTAINER_PIN);
            Owner.GetModule<PinModule>().HidePin(OPEN_CONTAINER_PIN);
        }

        /// <summary>
        /// Any pin other than OPEN_CONTAINER_PIN is treated as the locked pin and triggers the fail
        /// animation plus the key-required speech.
        /// </summary>
        public void CommitPinAction(PinConfig pinConfig)
        {
            if (pinConfig == OPEN_CONTAINER_PIN)
            {
                if (!_opening)
                {
                    Owner.GetModule<EntityInteractionModule>().Interact(InteractionType.MoveAndClick);
                }
            }
            else
            {
                ShowNegativeFeedback();
                var dude = ((PlayerModule.Instance.Owner.Renderer as MeshRenderModule).PrefabInstance.GetComponent<Dude.Dude>());
                dude.Say("dialogue_container_key_required");
            }
        }

        private void ShowNegativeFeedback()
        {
            PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.PlaySpecialAnimation("default_crateFail", null, false);
        }


        /// <summary>
        /// Leaves an ongoing "opening" state alone; otherwise maps Data.open to "open" or "closed".
        /// </summary>
        public void OnRendererInit()
        {
            if (Owner.Renderer.State != "opening")
            {
                if (Data.open)
                {
                    Owner.Renderer.State = "open";
                }
                else
                {
                    Owner.Renderer.State = "closed";
                }
            }
        }

        public bool InShadows
        {
            // In shadow when the extension at the cell's X and Y is not unlocked; Z is not used.
            get { return !_extensions.IsPositionUnlocked(Owner.Spatial.Cell.X, Owner.Spatial.Cell.Y); }
        }

        public void AdvanceSimulation(ParkState state)
        {
            
        }

        /// <summary>
        /// Trace starting from timer 0 with _opening set: tick 1 makes it 1 and tick 2 makes it 2.
        /// Tick 3 sees 2, clears _opening, sets "closed" and leaves the timer at 3. Tick 4 resets
        /// the timer to 0. Once the container is open, neither field changes.
        /// </summary>
        public void UpdateSimulation()
        {
            if (!Data.open)
            {
                if (_opening)
                {
                    if (_openingTimer >= 2)
                    {
                        _opening = false;
                        Owner.Renderer.State = "closed";
                    }
                    _openingTimer++;
                }
                else
                {
                    _openingTimer = 0;
                }
            }
        }
    }
}
