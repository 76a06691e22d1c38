/*
 * Data provider for a follower entity in the park that also drives its context menu, proximity pin
 * and selection. One static reference tracks which follower is active. Activate and Deactivate
 * update it together with data.Active, notify every IFollowerModule on the entity, and lock or
 * unlock the movement behaviour's Inactive lock. Menu buttons lead to SelectFollowerCommand, pin
 * clicks lead to an entity interaction, and opening or closing the menu plays sounds named after
 * the template id.
 */
using System.Collections.Generic;
using System;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Villagers.Scripts;
using UnityEngine;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Core;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Follower.Commands;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Modules.Player;

namespace GalsaNia.Quatatia.Modules.Follower
{
    public class FollowerDataProvider : ParkObjectDataProvider<VOFollowerTemplate, VOFollower>,
    IContextMenuProvider, IContextMenuVisibilityHandler, IPlayerTriggerHandler, IContextMenuButtonProvider,
    IUniqueEntity, IPinActionHandler
    {
        /// <summary>
        /// Shared by all instances. At most one follower is registered as active at a time, because
        /// Activate refuses to overwrite this reference.
        /// </summary>
        private static FollowerDataProvider _activeInstance;
        public static FollowerDataProvider ActiveFollower
        {
            get { return _activeInstance; }
            private set { _activeInstance = value; }
        }

        private VillagerBehaviour _movementBehaviour;
        private IInstanceManager _instanceManager;
        private PinModule _pinModule;
        private ISoundManager _soundManager;

        /// <summary>
        /// Each provider has its own pin object, and CommitPinAction checks clicks against it with
        /// ==.
        /// </summary>
        protected readonly PinConfig PIN_OPEN = new PinConfig("follower_pin", PinBaseType.Info, Single.PositiveInfinity)
        { IconName = "bereden", OffsetY = 100 };

        public bool AvoidContextMenuWhenHandled { get { return false; } }

        public Type ContextMenu
        {
            get { return typeof(VillagerContextMenu); }
        }

        public FollowerDataProvider(GameEntity owner, VOFollowerTemplate template, VOFollower data, GameEntityType type, IBatchManager batchManager,
            VillagerBehaviour movementBehaviour, IInstanceManager instanceManager, PinModule pinModule, ISoundManager soundManager) : base(owner, template, data, type, batchManager)
        {
            _movementBehaviour = movementBehaviour;
            _instanceManager = instanceManager;
            _pinModule = pinModule;
            _soundManager = soundManager;
            // The Inactive lock starts released; Activate takes it and Deactivate releases it
            // again.
            _movementBehaviour.Unlock(MovementLockType.Inactive);
        }

        public void OnContextMenuPreOpen()
        {
        }

        public void OnContextMenuOpened()
        {
            // Sound names are the template id plus "_hi" here and "_bye" on close.
            _soundManager.PlaySound(Template.Id + "_hi", null);
        }

        public void OnContextMenuClosed()
        {
            _soundManager.PlaySound(Template.Id + "_bye", null);
        }

        public void SetInstance()
        {
            if(_activeInstance != this && data.Active)
                _activeInstance = null;
        }

        /// <summary>
        /// A follower whose saved data says it is active is moved onto the player's cell and
        /// activated. This throws if any follower, including this one, is already registered.
        /// </summary>
        public void AllUniquesUpdated()
        {
            if(data.Active)
            {
                Owner.Spatial.MoveTo(PlayerModule.Instance.Owner.Spatial.Cell);
                Activate();
            }
        }

        /// <summary>
        /// Activates the follower. Throws exception if there is already an active follower.
        /// </summary>
        public void Activate()
        {
            // Checked before any state changes, so a refused activation leaves data.Active and the
            // modules untouched.
            if (_activeInstance != null)
            {
                throw new Exception("Tried to activate follower but there is already a follower active.");
            }
            // data.Active is set before the modules are told, so their Activated callbacks already
            // see the follower as active; for example, TreasureHuntModule.DropLoot won't return
            // early.
            data.Active = true;
            _activeInstance = this;
            foreach (var module in Owner.GetModules<IFollowerModule>())
            {
                module.Activated();
            }
            _movementBehaviour.Lock(MovementLockType.Inactive);
        }

        /// <summary>
        /// Deactivates the follower.
        /// </summary>
        public void Deactivate()
        {
            // Clears the static only when it points here, so deactivating a follower that isn't
            // active leaves the active one registered. data.Active is cleared in either case.
            if (_activeInstance == this)
            {
                _activeInstance = null;
            }
            data.Active = false;
            foreach (var module in Owner.GetModules<IFollowerModule>())
            {
                module.Deactivated();
            }
            _movementBehaviour.Unlock(MovementLockType.Inactive);
        }

        /// <summary>
        /// Gets the button configuration.
        /// </summary>
        public IEnumerable<ContextMenuButtonConfig> GetButtonConfig()
        {
            // Shows follow when the follower is inactive, and go home when it is active outside a
            // daily instance; the last button is always added. An active follower in a daily
            // instance therefore shows only the last button.
            if (!data.Active)
            {
                yield return new ContextMenuButtonConfig()
                {
                    ToolTip = Loca.Get("follower_follow"),
                    Icon = "follow_me",
                    ClickDelegate = OnFollow,
                    Priority = -3
                };
            }
            else if (data.Active && !_instanceManager.Current.IsDaily)
            {
                yield return new ContextMenuButtonConfig()
                {
                    ToolTip = Loca.Get("follower_go_home"),
                    Icon = "do_not_follow_me",
                    ClickDelegate = OnStay,
                    Priority = -3
                };
            }

            // This button sets no ClickDelegate or ToolTip.
            yield return new ContextMenuButtonConfig()
            {
                Icon = "verabschieden",
                Priority = 5
            };
        }

        /// <summary>
        /// Callback when follow button was clicked
        /// </summary>
        /// <param name="button">Config object for the button.</param>
        private void OnFollow(ContextMenuButton button)
        {
            // Goes through SelectFollowerCommand, not Activate directly, so the previous follower
            // is deactivated and the abilities are notified.
            SelectFollowerCommand command = new SelectFollowerCommand(this);
            command.Execute();
        }

        /// <summary>
        /// Callback when stay button was clicked
        /// </summary>
        /// <param name="button">Config object for the button.</param>
        private void OnStay(ContextMenuButton button)
        {
            // A null follower makes the command only deactivate the current follower.
            SelectFollowerCommand command = new SelectFollowerCommand(null);
            command.Execute();
        }

        /// <summary>
        /// Called when the player enters the generator's collision trigger.
        /// </summary>
        public void OnPlayerEnterTrigger()
        {
            if (!data.Active)
            {
                // The pin appears only for a follower that isn't following; leaving the trigger
                // hides it in every case.
                _pinModule.ShowPin(PIN_OPEN);
            }
        }

        /// <summary>
        /// Called when the player exits the generator's collision trigger.
        /// </summary>
        public void OnPlayerExitTrigger()
        {
            _pinModule.HidePin(PIN_OPEN);
        }

        /// <summary>
        /// Called when the player clicks a pin.
        /// </summary>
        /// <param name="pinConfig">The pin clicked</param>
        public void CommitPinAction(PinConfig pinConfig)
        {
            if (pinConfig == PIN_OPEN)
            {
                // The interaction runs only if the entity carries an EntityInteractionModule;
                // otherwise the click does nothing.
                if (Owner.HasModule<EntityInteractionModule>())
                {
                    Owner.GetModule<EntityInteractionModule>().Interact(InteractionType.MoveAndClick);
                }
            }
        }
    }
}
