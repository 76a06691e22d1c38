/*
 * An entity module that makes a follower trail the player and exposes the follower's inventory.
 * Construction adds a FollowingBehaviour, led by the player's entity, to the follower's agent
 * module and registers the follower data as an inventory extension. Dispose removes that
 * registration, and Activated and Deactivated switch the following on and off. A context menu
 * button opens the warehouse window on the follower's slots.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Terrain;
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Inventory;


namespace GalsaNia.Quatatia.Modules.Follower
{
    public class FollowerInventoryModule : IDisposable, IGameEntityModule, IFollowerModule, IContextMenuButtonProvider
    {
	    private AgentModule _agentModule;
	    private FollowingBehaviour _behaviour;
        private FollowerDataProvider _follower;
        private IMessageBus _messageBus;

		public FollowerInventoryModule(FollowerDataProvider follower, IMessageBus messageBus, AgentModule agentModule, ITerrain terrain)
		{
			_agentModule = agentModule;
			_follower = follower;
			_messageBus = messageBus;
			_behaviour = new FollowingBehaviour(terrain);
			// The leader is read only once, so the player's owner entity must already exist when
			// this module is built.
			_behaviour.Leader = PlayerModule.Instance.Owner;
			_agentModule.AddBehaviour(_behaviour);
			
			// The VOFollower itself is registered, and its GetSlots exposes the inventory slots.
			// Dispose must run to remove this registration.
			ServiceLocator.Instance.GetService<IInventoryManager>().RegisterInventoryExtension(_follower.Data);
		}

        public GameEntity Owner
		{ 
			get;
			set;
		}

		public void Activated()
		{
			_behaviour.Enable();
		}

		public void Deactivated()
		{
			_behaviour.Disable();
		}

		public IEnumerable<ContextMenuButtonConfig> GetButtonConfig()
		{
            yield return new ContextMenuButtonConfig
		    {
                Icon = "icon_backpack_extralarge",
                ToolTip = Services.Loca.Get("follower_inventory"),
                ClickDelegate = OnOpenInventory,
            };
		}

        private void OnOpenInventory(ContextMenuButton button)
        {
            // The title key joins the template id with _inventory_title, so a template with id
            // scout gives scout_inventory_title.
            var warehouseWindowAction = new WarehouseWindowAction( _follower.Data.Inventory.Slots, false, (string)_follower.Template.Id + "_inventory_title");
            _messageBus.Publish(new Navigate(this, typeof(WarehouseWindow), NavigateAction.Show, WindowMode.ShowInventory, warehouseWindowAction));
        }

		public void Dispose()
		{
			ServiceLocator.Instance.GetService<IInventoryManager>().DeRegisterInventoryExtension(_follower.Data);
		}
    }
}
