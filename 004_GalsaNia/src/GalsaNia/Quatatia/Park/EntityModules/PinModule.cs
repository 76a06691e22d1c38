/*
 * Publishes and withdraws pins for an owning entity over the message bus and computes the world
 * position where they float. ShowPin and HidePin consult the pin UI render manager so a pin is
 * announced or withdrawn once, keeping ActivePins in step. Clearing the owner hides all pins after
 * remembering the last position, so later position requests still get a value. Clicks go to every
 * IPinActionHandler on the owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Pins.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Park.EntityModules {
    public class PinModule : IDisposable, IGameEntityModule, IPinProvider {
        private IMessageBus _messageBus;
        private PinPosition _pinPosition = PinPosition.Default;

        /// <summary>
        /// Shared count: each constructor adds one and Dispose subtracts one.
        /// </summary>
        public static int InstanceCount = 0;

        #region Properties

        public bool PinsAllowed { get; set; }

        private float _offsetX = 0;
        private float _offsetY = 0;

        private List<PinConfig> _activePins;

        public List<PinConfig> ActivePins { get { return _activePins; } }

        public GameEntity Owner {
            get { return _owner; }
            // The last position is taken while the old owner is still set, before the assignment;
            // reversing the order would store the earlier fallback instead.
            set {
                if (value == null)
                    _lastEntityPosition = GetPinPosition();
                _owner = value;
                if (_owner == null)
                    HideAllPins();
            }
        }

        #endregion

        #region

        public PinModule(IMessageBus messageBus, IInstanceManager instanceManager, PinPosition pinPosition = PinPosition.Default) {
            PinsAllowed = true;
            _messageBus = messageBus;
            _pinPosition = pinPosition;
            _instanceManager = instanceManager;

            _activePins = new List<PinConfig>();
            InstanceCount++;
        }

        public virtual void Dispose() {
            InstanceCount--;
            _activePins.Clear();
            _messageBus.Publish(new PinProviderRemovedMessage(this));
        }
        #endregion

        #region IPinProvider

        #region
        private GameEntity _owner;
        private Vector3 _lastEntityPosition;
        private IInstanceManager _instanceManager;
        /// <summary>
        /// Returns the remembered position when there is no entity, spatial or occupied cells;
        /// otherwise starts from the rendered prefab's position, or the origin if no prefab exists.
        /// </summary>
        public Vector3 GetPinPosition() {
            Vector3 pinPosition = Vector3.zero;
            if (Entity == null || Entity.Spatial == null || Entity.Spatial.OccupiedCells == null)
                return _lastEntityPosition;
            var meshRenderer = Entity.Renderer as MeshRenderModule;
            pinPosition = (meshRenderer.PrefabInstance != null) ? meshRenderer.PrefabInstance.transform.position : Vector3.zero;
            if (_pinPosition == PinPosition.Default) {
                int xDirection = 1;
                int yDirection = 1;
                int xDirection2 = 1;
                int yDirection2 = 1;
                // Only multi-cell entities flip the offset by rotation: 90 flips x, 180 flips x
                // and drops the z shift, 270 flips z.
                if (Entity.Spatial.OccupiedCells.Count > 1) {
                    switch ((int)Entity.Spatial.Rotation) {
                        case 90:
                            xDirection2 = -1; //rotated
                            break;
                        case 180:
                            xDirection = -1; //rotated
                            yDirection2 = 0; //offsetCorrection
                            break;
                        case 270:
                            yDirection = -1; //rotated
                            break;
                    }
                }
                // Moves the pin to the centre of the footprint: with bounds of width 2 and height
                // 1 and no rotation, x grows by 1 and z falls by 0.5.
                pinPosition.x += Entity.Spatial.OccupiedCells.Bounds.Width / 2f * xDirection2 * xDirection;
                pinPosition.z -= Entity.Spatial.OccupiedCells.Bounds.Height / 2f * yDirection2 * yDirection;
                // Together these three lines raise y by 2, as (y*2+1+3)/2, so a prefab at height 0
                // gets its pin at 2.
                pinPosition.y = pinPosition.y * 2f + 1;
                pinPosition.y += 3f;
                pinPosition.y = pinPosition.y / 2f;
            } else if (_pinPosition == PinPosition.Transform) {
                pinPosition.y += .5f;
            }
            return pinPosition;
        }

        public GameEntity Entity { get { return Owner; } }

        public float GetOffsetX() {
            return _offsetX;
        }

        public float GetOffsetY() {
            return _offsetY;
        }

        public void SetOffset(float x, float y) {
            _offsetX = x;
            _offsetY = y;
        }

        public virtual void PinClicked(PinConfig config) {
            // The handlers are copied to an array before CommitPinAction runs on each; the pin is
            // hidden afterwards when its config asks for removal on click.
            var modules = Owner.GetModules<IPinActionHandler>().ToArray();
            foreach (var module in modules) {
                module.CommitPinAction(config);
            }

            if (config.RemoveOnClick) {
                HidePin(config);
            }
        }

        /// <summary>
        /// Hiding first clears the visible state so ShowPin announces the config again.
        /// </summary>
        public void UpdatePin(PinConfig config) {
            HidePin(config);
            ShowPin(config);
        }

        public virtual void ShowPin(PinConfig config) {
            if (!PinsAllowed)
                return;

            // Pins of an entity outside the current instance's entity manager, or in a foreign
            // park without ShowInForeignPark, are withdrawn rather than shown.
            if (_instanceManager.Current.EntityManager != Owner.EntityManager || (!_instanceManager.Current.IsOwn && !config.ShowInForeignPark)) {
                HidePin(config);
                return;
            }

            // PinProvider is set before the visibility query; a pin already visible is neither
            // added twice nor announced again.
            config.PinProvider = this;
            if (!PinUIRenderManager.Instance.IsPinVisible(config)) {
                _activePins.Add(config);
                _messageBus.Publish(new ShowPinMessage(this, config));
            }

            var bubblePin = config.GetCopy();
            bubblePin.PinBaseType = PinBaseType.Bubble;
            bubblePin.ShowOnScreen = false;
            bubblePin.ShowOffSceen = true;
            bubblePin.RemoveOnClick = false;
            bubblePin.Depth = 1;
        }

        /// <summary>
        /// Only a visible pin is removed and announced; hiding an unseen one does nothing beyond
        /// setting its provider.
        /// </summary>
        public virtual void HidePin(PinConfig config) {
            config.PinProvider = this;
            if (PinUIRenderManager.Instance.IsPinVisible(config)) {
                _activePins.Remove(config);
                _messageBus.Publish(new HidePinMessage(this, config));
            }
        }

        public virtual void HideAllPins() {
            _activePins.Clear();
            _messageBus.Publish(new HideAllPinsMessage(this, this));
        }
        #endregion
        #endregion
    }
}
