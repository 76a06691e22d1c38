/*
 * Holds named render states for an entity, switches between them and snaps the prefab instance to
 * the grid cell of the owner's footprint. Entering a new state publishes
 * EntityStateChangedMessage; setting the state already active replays its visual state and
 * animation through the owner's AnimationModule instead.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Agents;
using UnityEngine;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;

public class MeshRenderModule : IRenderModule {
    public string SpriteName { get; set; }
    public string Layer { get; set; }
    public GameEntity Owner { get; set; }
    public GameObject PrefabInstance { get; set; }

    private MeshRenderInfo _currentState;
    private List<MeshRenderInfo> _states;
    public string State {
        get {
            return _currentState == null ? null : _currentState.RenderState;
        }

        // Names not added through AddStateInfo are ignored; when several infos share a name, the
        // first one added is used.
        set {
            if (HasState(value)) {
                if (_currentState == null || _currentState.RenderState != value) {
                    _currentState = _states.FirstOrDefault(each => each.RenderState == value);

                    _messageBus.Publish(new EntityStateChangedMessage(this, Owner));
                } else {
                    // Re-setting the current state passes true to both AnimationModule calls and
                    // publishes no message.
                    if (Owner.HasModule<AnimationModule>()) {
                        if (_currentState.RenderState != null)
                            Owner.GetModule<AnimationModule>().SetVisualState(_currentState.VisualState, _currentState.NextState, true);
                        if (_currentState.Animation != null)
                            Owner.GetModule<AnimationModule>().PlayAnimation(_currentState.Animation, _currentState.NextState, true);

                    }
                }
            }
        }
    }
    private Vector3 _gridOffset = new Vector3(.5f, 0, -.5f); //Half Grid Width(0.5) an Height (0.5), Z Value correction (Z axis in Unity is inverted)

    private IMessageBus _messageBus;

    public MeshRenderModule(IMessageBus messageBus) {
        _states = new List<MeshRenderInfo>();
        _gridOffset = new Vector3(0.5f, 0, -0.5f);
        _messageBus = messageBus;
    }

    /// <summary>
    /// Linear scan by string equality on RenderState; the first match wins, as in GetStateInfo.
    /// </summary>
    public bool HasState(string state) {
        foreach (var stateInfo in _states) {
            if (stateInfo.RenderState == state) {
                return true;
            }
        }
        return false;
    }

    public void AddStateInfo(MeshRenderInfo stateInfo) {
        _states.Add(stateInfo);
    }

    public MeshRenderInfo GetStateInfo(string state) {
        foreach (var stateInfo in _states) {
            if (stateInfo.RenderState == state) {
                return stateInfo;
            }
        }

        return null;
    }

    internal void Refesh() {
        UpdatePosition();
    }

    /// <summary>
    /// The top-left footprint cell (X,Y,Z) maps to world (X+0.5, Z, -Y-0.5), so cell (3,4,0) puts
    /// the prefab at (3.5, 0, -4.5); the transform is written only when it differs. Needs
    /// PrefabInstance and Owner to be set.
    /// </summary>
    private void UpdatePosition() {
        Vector3 directPosition = PrefabInstance.transform.position;
        Cell positionCell = Owner.Spatial.OccupiedCells.GetTopLeftCell();
        Vector3 gridPosition = new Vector3((float)positionCell.X, (float)positionCell.Z, (float)-positionCell.Y) + _gridOffset;

        if (!directPosition.Equals(gridPosition))
            PrefabInstance.transform.position = gridPosition;
    }
}

/// <summary>
/// Plain data for one render state, looked up by RenderState.
/// </summary>
public class MeshRenderInfo {
    public string RenderState;
    public string VisualState;
    public string Animation;
    public string NextState;
    public string Effect;
    public bool Interruptable;
}
