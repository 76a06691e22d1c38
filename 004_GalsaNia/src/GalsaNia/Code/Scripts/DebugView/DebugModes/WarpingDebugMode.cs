/*
 * Moves the player's Dude either to the cell of a chosen entity or, when click-warp is on, to any
 * navigation node that is clicked. Show caches the entity type identifiers and subscribes to
 * node-click messages. Hide drops the cached lists and unsubscribes, so warps by click happen only
 * while this mode is visible. After the user picks an identifier, the entities of that type are
 * fetched once into _targets. They are fetched again only after a new pick or a Hide. Each target
 * with a valid cell is drawn as a button that warps there.
 */
using GalsaNia.Core;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Dude.Behaviours;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain.Messages;
using GalsaNia.Quatatia.Terrain.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes {
    public class WarpingDebugMode : AbstractDebugMode {
        /// <summary>
        /// Null means the list must be fetched again. It is set to null when an identifier is
        /// picked and on Hide.
        /// </summary>
        private List<GameEntity> _targets = new List<GameEntity>();
        /// <summary>
        /// Filled on the first Show after each Hide.
        /// </summary>
        string[] _identifiers;
        string _identifier;
        /// <summary>
        /// Read by OnNavigationNodeClicked and copied into the walking behaviour whenever it is
        /// toggled.
        /// </summary>
        private bool _clickWarpEnabled;
        private MessageSubscriptionHelper subscriptions = new MessageSubscriptionHelper();

        public override DebugViewCategory Category {
            get { return DebugViewCategory.QuickPlay; }
        }

        public override string Description {
            get { return "Warp the Dude"; }
        }

        public override string Name {
            get { return "Warping Debug Mode"; }
        }

        public override int Priority {
            get { return 99; }
        }

        public override void Show() {
            base.Show();
            if (_identifiers == null) {
                _identifiers = GameEntityTypeStone.GetAllTypes().ToArray();
            }
            subscriptions.RegisterMessage(ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<NavigationNodeClickedMessage>(OnNavigationNodeClicked));

        }

        public override void Hide() {
            base.Hide();
            _targets = null;
            _identifiers = null;
            subscriptions.Unsubscribe<NavigationNodeClickedMessage>();
        }

        public override void PrintStaticContent() {
            // The flag always flips. If the "dude_walk" behaviour is missing or is not a
            // BasicWalkingBehaviour, only the node-click warps here follow the new value.
            if (GUILayout.Button(_clickWarpEnabled ? "Disable ClickWarp" : "Enable ClickWarp", DebugView.BUTTON_STYLE)) {
                _clickWarpEnabled = !_clickWarpEnabled;
                var dudeBehaviour = ServiceLocator.Instance.GetService<IDudeBehaviourHandler>().GetBehaviours().FirstOrDefault(each => each.Name == "dude_walk");
                var walking = dudeBehaviour as BasicWalkingBehaviour;
                if (walking != null) {
                    walking.WarpingEnabled = _clickWarpEnabled;
                }

            }

            GUILayout.Label("Select Identifier");
            // The button is evaluated first, so it is always drawn. A click only opens the
            // identifier list.
            if (GUILayout.Button(_identifier == null ? "None" : _identifier, DebugView.BUTTON_STYLE) && !showIdentifierList) {
                showIdentifierList = true;
            }

        }

        /// <summary>
        /// While true, the scroll view lists every identifier. Picking one closes the list.
        /// </summary>
        private bool showIdentifierList;

        public override void PrintScrollViewContent() {
            if (showIdentifierList) {
                // The loop variable shadows the field, which is why the assignment below needs
                // "this.".
                foreach (var _identifier in _identifiers) {
                    if (GUILayout.Button(_identifier, CreateFontStyle(20, FontStyle.Bold, FontColor.TEXT, TextAnchor.MiddleLeft))) {
                        this._identifier = _identifier;
                        showIdentifierList = false;
                        // Nulling the targets makes the block below fetch the entities of the new
                        // type in the same call.
                        _targets = null;
                    }
                }
            }
            if (_targets == null && _identifier != null) {
                _targets = new List<GameEntity>();
                var type = GameEntityTypeStone.GetGameEntityType(_identifier);
                // Entities are fetched from the Current instance, not Main.
                _targets = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.GetEntitiesOfType(type).ToList();
            }

            if (_targets != null) {
                GUILayout.Label("Targets:", DebugView.LABEL_STYLE);
                foreach (var target in _targets) {
                    // The cached list can outlive a park switch, so entities whose manager is no
                    // longer the current one are left out.
                    if (target.EntityManager != ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager) continue; //Omit entity of old parks.
                    string id = string.Empty;
                    // Entities without a park object data provider get an empty id prefix.
                    if (target.HasModule<ParkObjectDataProvider>()) {
                        id = target.GetModule<ParkObjectDataProvider>().Template.Id;
                    }
                    // Entities that have lost their spatial data or cell show an inert placeholder
                    // button.
                    if (target == null || target.Spatial == null || target.Spatial.Cell == null) {
                        if (GUILayout.Button("$Entity removed$")) {
                        }
                    }
                    else {
                        // The label is the template id followed by the cell's text. Clicking it
                        // warps there.
                        if (GUILayout.Button(id + target.Spatial.Cell.ToString(), DebugView.BUTTON_STYLE)) {
                            Warp(target.Spatial.Cell);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the Dude on every call. If no Dude is in the scene, nothing happens.
        /// </summary>
        public void Warp(Cell c) {
            var dude = GameObject.FindObjectOfType<Dude>();
            if (dude != null) {
                dude.MoveToCell(c);
            }
        }

        /// <summary>
        /// Runs through the message bus subscription made in Show. Clicks are ignored unless
        /// click-warp is on.
        /// </summary>
        private void OnNavigationNodeClicked(NavigationNodeClickedMessage obj) {
            if (_clickWarpEnabled) {
                var cell = CellExtensions.FromNavigationNode(obj.NavigationNode);
                Warp(cell);
            }
        }



        public void OnDisable() {
        }
    }
}
