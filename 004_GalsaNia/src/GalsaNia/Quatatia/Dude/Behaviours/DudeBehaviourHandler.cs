/*
 * Routes clicks and updates to the behaviours of a single dude. On initialization it subscribes to
 * dude creation and destruction and to navigation-node and game-entity clicks on the message bus.
 * The tracked dude is handed to every registered behaviour as Owner. Each click or update asks
 * every behaviour whether it is triggered and runs only the one with the smallest Priority value.
 * When that behaviour's Execute fails, its ShowCause is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Terrain.Messages;
using GalsaNia.Quatatia.Terrain.Navigation;

using UnityEngine;


namespace GalsaNia.Quatatia.Dude.Behaviours {
    public class DudeBehaviourHandler : InitializableService, IDudeBehaviourHandler {

        private Dude _dude;
        private List<IDudeBehaviour> _behaviours = new List<IDudeBehaviour>();

        public DudeBehaviourHandler(IMessageBus bus)
            : base(bus) {            
        }

        protected override void InitializeSelf() {
            AddSubscribtionForCleanup(_bus.Subscribe<DudeCreatedMessage>(OnDudeCreated));
            AddSubscribtionForCleanup(_bus.Subscribe<DudeDestroyedMessage>(OnDudeDestroyed));
            AddSubscribtionForCleanup(_bus.Subscribe<NavigationNodeClickedMessage>(OnNavigationNodeClicked));
            AddSubscribtionForCleanup(_bus.Subscribe<GameEntityClickedMessage>(OnGameEntityClicked));

            IsInitializedSelf = true;
        }

        protected override void DeInitializeSelf() {
        }

        /// <summary>
        /// Only the first dude is adopted; later creation messages are ignored while one is
        /// tracked.
        /// </summary>
        void OnDudeCreated(DudeCreatedMessage msg) {
            if( _dude == null ) {
                _dude = msg.Dude;
                foreach(IDudeBehaviour each in _behaviours) {
                    each.Owner = _dude;
                }
            }
        }

        /// <summary>
        /// Only the handler's reference is cleared; behaviours keep the old Owner until a later
        /// creation message replaces it.
        /// </summary>
        void OnDudeDestroyed( DudeDestroyedMessage msg ) {
            if( _dude == msg.Dude ) {
                _dude = null;
            }
        }

        /// <summary>
        /// A node click passes the node itself, while an entity click passes the whole message, so
        /// behaviours tell them apart by the type of the single parameter.
        /// </summary>
        void OnNavigationNodeClicked( NavigationNodeClickedMessage msg ) {
            HandleBehaviours( msg.NavigationNode );
        }

        void OnGameEntityClicked( GameEntityClickedMessage msg ) {
            HandleBehaviours( msg );
        }

        /// <summary>
        /// Triggered is called on every behaviour, even after one has matched, because Triggered
        /// stores or resets per-click state. On equal priorities the strict comparison keeps the
        /// earliest registered behaviour.
        /// </summary>
        public void HandleBehaviours( params object[] triggers ) {
            if(_dude == null) {
                return;
            }

            IDudeBehaviour leadingDudeEventScript = null;
            for(int i = 0; i < _behaviours.Count; ++i) {
                IDudeBehaviour each = _behaviours[i];
                if( each.Triggered( triggers )) {
                    if( leadingDudeEventScript == null || each.Priority < leadingDudeEventScript.Priority ) {
                        leadingDudeEventScript = each;
                    }
                }
            }

            if(leadingDudeEventScript != null) {
                if( !leadingDudeEventScript.Execute() ) {
                    leadingDudeEventScript.ShowCause();
                }
            }
        }

        
        /// <summary>
        /// A behaviour whose Name is already registered is dropped silently. Owner is set to the
        /// current dude, which is null if none has been created yet.
        /// </summary>
        public void AddBehaviour(IDudeBehaviour behaviour) {
            IDudeBehaviour script = _behaviours.FirstOrDefault( each => each.Name == behaviour.Name );
            if( script == null ) {
                behaviour.Owner = _dude;
                _behaviours.Add( behaviour );
            }
        }

        public IDudeBehaviour GetBehaviour( string name ) {
            return _behaviours.FirstOrDefault( each => each.Name == name );
        }

        /// <summary>
        /// The "update" string matches none of the node or message type checks, so only behaviours
        /// that ignore their parameters can react to it.
        /// </summary>
        public void UpdateBehaviours() {
            HandleBehaviours("update");
        }


        public IEnumerable<IDudeBehaviour> GetBehaviours() {
            return _behaviours;
        }
    }
}
