using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Message that gets broadcasted when interactions happen
/// </summary>
public class DPadUsedMessage : GalsaNia.Core.Messages.IMessage, IDudeMover
{
    /// <summary>
    /// Time between before trying to find paths with pathfinding
    /// </summary>
    private const float TIME_TO_TRIGGER_PATHFINDING = 1.5f;

    /// <summary>
    /// Look ahead radius to determine where the player wants to go
    /// </summary>
    private const float LOOK_AHEAD_RADIUS = 2.0f;

    /// <summary>
    /// Delat that the dude gets pushed by
    /// </summary>
    UnityEngine.Vector3 _deltaTransformed;

    /// <summary>
    /// Flag to know if user is still using the dpad
    /// </summary>
    bool _active;

    /// <summary>
    /// Sender
    /// </summary>
    readonly object _sender;

    /// <summary>
    /// Delta of the dpad, constrained, between -1.0 .. 
    /// </summary>
    UnityEngine.Vector2 _delta;

    /// <summary>
    /// Start position of the dpad
    /// </summary>
    readonly UnityEngine.Vector2 _startPosition;

    /// <summary>
    /// Absolute delta
    /// </summary>
    UnityEngine.Vector2 _absoluteDelta;

    /// <summary>
    /// Current path
    /// </summary>
    private System.Collections.Generic.Queue<GalsaNia.Quatatia.Terrain.Navigation.NavigationNode> _path;

    /// <summary>
    /// Path finder for direction navigation
    /// </summary>
    private GalsaNia.Quatatia.Terrain.Navigation.PathFinder _pathFinder = new GalsaNia.Quatatia.Terrain.Navigation.PathFinder(22, 24);

    /// <summary>
    /// Old Absolute Delta
    /// </summary>
    private UnityEngine.Vector2 _oldAbsoluteDelta;

    /// <summary>
    /// The old new navigation node
    /// </summary>
    private GalsaNia.Quatatia.Terrain.Navigation.NavigationNode _oldPlayerNode;

    /// <summary>
    /// Last delta time while holding
    /// </summary>
    private float _lastDeltaTime;

    /// <summary>
    /// Default constructor
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="startPosition"></param>
    public DPadUsedMessage(object sender, UnityEngine.Vector2 startPosition)
    {
        _sender = sender;
        // The push starts at zero, so the first Set call reaches the stall test with a zero
        // magnitude and a threshold of the full 1.5 seconds.
        _deltaTransformed = (UnityEngine.Vector3)UnityEngine.Vector2.zero;
        _active = true;
        _startPosition = startPosition;
    }

    /// <summary>
    /// Current dude
    /// </summary>
    public GalsaNia.Quatatia.Dude.Dude Dude { get; set; }

    /// <summary>
    /// Wheter or not the touch event is still valid
    /// </summary>
    public bool Active
    {
        get { return _active; }
    }

    /// <summary>
    /// Delta transformed
    /// </summary>
    public UnityEngine.Vector3 DeltaTransformed
    {
        get
        {
            // Reading the push also advances the path: each read re-aims at the head node and
            // drops it once the dude stands on it.
            RenewPath();
            // The push is kept in pad space and turned by the camera's local rotation only on
            // read, so it follows the camera as it turns.
            return DudeCam.Instance.transform.localRotation * _deltaTransformed;
        }
    }

    /// <summary>
    /// Override turn rate
    /// </summary>
    public float OverrideTurnRate
    {
        get { return 1.0f; }
    }

    /// <summary>
    /// Event when ended
    /// </summary>
    public Action OnFinished
    {
        get { return null; }
    }

    /// <summary>
    /// Event on canceled
    /// </summary>
    public Action OnCanceled
    {
        get { return null; }
    }

    /// <summary>
    /// Position of touch
    /// </summary>
    public UnityEngine.Vector2 Delta
    {
        get { return _delta; }
    }

    /// <summary>
    /// Start position
    /// </summary>
    public UnityEngine.Vector2 StartPosition
    {
        get { return _startPosition; }
    }

    /// <summary>
    /// New DPA position
    /// </summary>
    /// <param name="position"></param>
    /// <param name="positionTransformed"></param>
    public void Set(UnityEngine.Vector2 position, UnityEngine.Vector3 positionTransformed, UnityEngine.Vector2 absoluteDelta)
    {
        _delta = position;
        _lastDeltaTime += UnityEngine.Time.deltaTime;
        // Angle between this frame's drag and the drag saved at the last stall check, in degrees
        // from 0 to 180.
        float changedAngle = UnityEngine.Vector2.Angle(absoluteDelta, _oldAbsoluteDelta);

        GalsaNia.Quatatia.Terrain.ITerrain terrain = GalsaNia.Core.Service.ServiceLocator.Instance.GetService<GalsaNia.Quatatia.Terrain.ITerrain>();
        // Without terrain or a player position there is no node to compare, so the push from the
        // last call is left unchanged.
        if (terrain == null || GalsaNia.Quatatia.Modules.Player.PlayerModule.Instance == null || GalsaNia.Quatatia.Modules.Player.PlayerModule.Instance.Owner.Spatial == null)
        {
            return;
        }

        GalsaNia.Quatatia.Terrain.Navigation.NavigationNode newPlayerNode = terrain.GetNavigationNode(GalsaNia.Quatatia.Modules.Player.PlayerModule.Instance.Owner.Spatial.Cell);

        // Navigation node has not changed, and we have no new pathfinding calculation for too long, so we try to trigger it 
        if (!Dude.PreventDPadPathFinding && _oldPlayerNode != null && _oldPlayerNode == newPlayerNode && _lastDeltaTime > TIME_TO_TRIGGER_PATHFINDING - _deltaTransformed.magnitude)
        {
            // The saved drag only changes here, so later turns are measured against the drag seen
            // at the last stall.
            _oldAbsoluteDelta = absoluteDelta;
            // If the angle of movement has changed to much, we trigger normal movement
            if (changedAngle > 10.0f)
            {
                // A turn of more than 10 degrees counts as a new intent, so the stall is not
                // answered with a path.
                this.SetNormalDPadMovement(positionTransformed);
            }
            else if (!this.SetPathfindingToDirection(newPlayerNode, positionTransformed))
            {
                this.SetNormalDPadMovement(positionTransformed);
            }
        }
        // If we have no path, or we have a path, but changed the angle, trigger normal movement
        else if (_path == null || _path.Count == 0 || (_path != null && changedAngle > 10.0f))
        {
            this.SetNormalDPadMovement(positionTransformed);
        }

        // The node and timer are sampled on the same threshold, so a stall means no node change
        // across one whole interval.
        if (_lastDeltaTime > TIME_TO_TRIGGER_PATHFINDING - _deltaTransformed.magnitude)
        {
            _oldPlayerNode = newPlayerNode;
            _lastDeltaTime = 0.0f;
        }
        _absoluteDelta = absoluteDelta;
    }

    /// <summary>
    /// Sets the path in a direction
    /// </summary>
    /// <param name="playerNode">Player node</param>
    /// <param name="positionTransformed">Transformed position</param>
    private bool SetPathfindingToDirection(GalsaNia.Quatatia.Terrain.Navigation.NavigationNode playerNode, UnityEngine.Vector3 positionTransformed)
    {
        // Each axis snaps to -1, 0 or 1 with a dead zone of 0.5; a drag of (0.7, 0, -0.2) looks
        // toward x+1, same z.
        int xMove = positionTransformed.x < -0.5 ? -1 : (positionTransformed.x > 0.5 ? 1 : 0);
        int zMove = positionTransformed.z < -0.5 ? -1 : (positionTransformed.z > 0.5 ? 1 : 0);

        System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<GalsaNia.Quatatia.Terrain.Navigation.NavigationNode>>> orderedNodes = GalsaNia.Core.Service.ServiceLocator.Instance.GetService<GalsaNia.Quatatia.Terrain.ITerrain>().GetOrderedNavigationNodes();
        
        GalsaNia.Quatatia.Terrain.Navigation.NavigationNode lookAheadNode = playerNode;

        // Search for a node a couple of matters ahead
        for (int i = 1; i <= LOOK_AHEAD_RADIUS; i++)
        {
            int offsetX = 0;
            int offsetZ = 0;

            offsetX = xMove * i;
            offsetZ = zMove * i;

            if (orderedNodes.ContainsKey(playerNode.X + offsetX) && orderedNodes[playerNode.X + offsetX].ContainsKey(playerNode.Z + offsetZ))
            {
                // Several nodes can share a cell, so the first unblocked one is taken; if none is
                // free this yields null and the next step is tried.
                lookAheadNode = orderedNodes[playerNode.X + offsetX][playerNode.Z + offsetZ].FirstOrDefault(each => each.Blocked == false);
            }

            if (lookAheadNode != null)
            {
                break;
            }
        }

        // Reaching here with a null look-ahead means neither step had a free node, and the caller
        // falls back to the plain drag.
        if (playerNode == null || lookAheadNode == null)
        {
            return false;
        }

        // An existing path is kept as it is, and false sends the caller to plain movement, which
        // then clears that path.
        if (_path == null || _path.Count == 0)
        {
            if (_pathFinder.Find(playerNode, lookAheadNode, null, 0, 0))
            {
                _path = new System.Collections.Generic.Queue<GalsaNia.Quatatia.Terrain.Navigation.NavigationNode>(_pathFinder.GetPath());
                UnityEngine.Vector3 forward = _path.Peek().Center - this.Dude.transform.position;
                // Maintain height
                this._deltaTransformed = new UnityEngine.Vector3(forward.x, 0.0f, forward.z).normalized * 1.0f;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sets normal movement
    /// </summary>
    /// <param name="positionTransformed">Transformed position</param>
    private void SetNormalDPadMovement(UnityEngine.Vector3 positionTransformed)
    {
        // Clearing the path stops RenewPath from overriding the plain drag on the next read.
        this._path = null;
        this._deltaTransformed = positionTransformed;
    }

    /// <summary>
    /// Renews a path
    /// </summary>
    private void RenewPath()
    {
        if (_path != null && _path.Count > 0 && _path.Count > 0)
        {
            UnityEngine.Vector3 forward = _path.Peek().Center - this.Dude.transform.position;
            this._deltaTransformed = UnityEngine.Quaternion.Inverse(DudeCam.Instance.transform.localRotation) * new UnityEngine.Vector3(forward.x, 0.0f, forward.z).normalized * 1.0f;
            // Arrived at position
            if (Equals(this.Dude.ActualNavigationNode, this._path.Peek()))
            {
                // Only the head node is removed; the push toward the next node is worked out on
                // the following read.
                this._path.Dequeue();
            }
        }
    }

    /// <summary>
    /// Releases the touch
    /// </summary>
    public void End()
    {
        this._active = false;
    }

    #region Not neeeded interface
    public object Sender
    {
        get { return this._sender; }
    }

    public bool TargetRotationReached
    {
        get { return true; }
    }

    public Quaternion TargetRotation
    {
        get { return Quaternion.identity; }
    }

    public UnityEngine.Vector2 AbsoluteDelta
    {
        get { return this._absoluteDelta; }
    }

    #endregion
}
