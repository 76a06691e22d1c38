/*
 * Refills an item when the player clicks a navigation node of a configured type. The constructor
 * stores the item, node type and animation and fetches the inventory, equipment and message bus
 * services. Triggered then picks the first inventory slot for the item that RefillValid accepts,
 * and the refill itself runs in the inherited code.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Terrain.Navigation;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Items.Equipment;

namespace GalsaNia.Quatatia.Dude.Behaviours {
    public class RefillItemBehaviour : BasicRefillBehaviour {

        private NavigationNodeType _refillOnNode;

        public RefillItemBehaviour(string name, string itemName, NavigationNodeType nodetype, string refillAnimation = null) : base( name, itemName, refillAnimation) {
            Name = name;
            _itemName = itemName;
            _refillOnNode = nodetype;
            _refillAnimation = refillAnimation;
            // The services come from the global ServiceLocator at construction, so they must
            // already be registered when this behaviour is created.
            _inventory = ServiceLocator.Instance.GetService<IInventoryManager>();
            _equipment = ServiceLocator.Instance.GetService<IEquipmentManager>();
            _bus = ServiceLocator.Instance.GetService<IMessageBus>();
        }

        /// <summary>
        /// _target is assigned before the node type is checked, so it keeps the last clicked node
        /// even when the behaviour is not triggered. Unlike the game-object variant, no Reset is
        /// called on failure.
        /// </summary>
        public override bool Triggered(params object[] triggerParameters) {
            if( triggerParameters.Length == 1 && triggerParameters[0] is NavigationNode ) {
                _target = triggerParameters[0] as NavigationNode;
                if( _target.Type == _refillOnNode ) {
                    IEnumerable<IInventorySlot> slots = _inventory.GetSlotsForProduct( _itemName );
                    foreach( IInventorySlot each in slots ) {
                        if( RefillValid( each ) ) {
                            _slot = each;
                            return true;
                        }
                    }
                }
            }
            return false;
        }
     }
}
