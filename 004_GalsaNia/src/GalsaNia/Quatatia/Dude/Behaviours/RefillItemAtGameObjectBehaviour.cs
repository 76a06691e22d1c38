/*
 * Refills an item when the player clicks a park object whose template id matches the configured
 * type. Triggered accepts only a single GameEntityClickedMessage whose entity has a
 * ParkObjectDataProvider with that template id. It keeps the first inventory slot for the item
 * that RefillValid accepts. Execute hands over to the inherited ArrivedAtRefillStation.
 */
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Terrain.Navigation;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Dude.Behaviours {
    public class RefillItemAtGameObjectBehaviour : BasicRefillBehaviour {

        private string _gameobjectType;
        public RefillItemAtGameObjectBehaviour( string name, string itemName, string gameobjectType, string refillAnimation = null ) : base( name, itemName, refillAnimation ) {
            Name = name;
            _gameobjectType = gameobjectType;
        }

        /// <summary>
        /// The scan stops at the first slot accepted by RefillValid. That slot is stored in _slot
        /// for the refill that follows.
        /// </summary>
        public override bool Triggered( params object[] triggerParameters ) {
            if( triggerParameters.Length == 1 && triggerParameters[0] is GameEntityClickedMessage ) {
                GameEntityClickedMessage trigger = triggerParameters[0] as GameEntityClickedMessage;
                if( trigger.Entity.HasModule<ParkObjectDataProvider>() && trigger.Entity.GetModule<ParkObjectDataProvider>().Data.TemplateId == _gameobjectType ) {
                    IEnumerable<IInventorySlot> slots = _inventory.GetSlotsForProduct( _itemName );
                    foreach( IInventorySlot each in slots ) {
                        if( RefillValid( each ) ) {
                            _slot = each;
                            return true;
                        }
                    }
                }
            }
            // Any failed check, whether the wrong trigger, the wrong object type or no fillable
            // slot, resets the inherited state before returning false.
            Reset();
            return false;
        }

        public override bool Execute() {
            
            return ArrivedAtRefillStation();
        }

    }
}
