using System;
using System.Collections.Generic;
using UnityEngine;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Terrain.Navigation;

/// <summary>
/// IDudeMover implementation to move the dude towards the commanded point.
/// </summary>
public class PointClickDudeMover : IDudeMover
{
    #region Fields
	protected readonly Dude _dude;
    private readonly Action _onFinished;
    private readonly Action _onCanceled;
    private readonly Queue<NavigationNode> _path;
	private readonly bool _run;
    private readonly Action<NavigationNode> _onArrivingAtNextNode;

    #endregion

    #region Constructor
    /// <summary>
    /// Creates a new PointClickDudeMover instance
    /// </summary>
    /// <param name="dude">Dude instance.</param>
    /// <param name="path">Path to the commanded point.</param>
    /// <param name="onFinished">Callback to call when the commanded point has been reached.</param>
    /// <param name="onCanceled">Callback to call when the mover has been canceled.</param>
	public PointClickDudeMover(Dude dude, IEnumerable<NavigationNode> path, Action onFinished, Action onCanceled = null, bool run = false)
    {
        _dude = dude;
        _onFinished = onFinished;
        _onCanceled = onCanceled;
        // Copies the path into its own queue, so later changes to the source sequence have no
        // effect.
        _path = new Queue<NavigationNode>(path);
		_run = run;
    }

    /// <summary>
    /// Mover of a tapped target: onArrived runs when the commanded point has been reached,
    /// onArrivingAtNextNode with each node of the path as it is reached. With noBlend the dude faces
    /// its first node at once instead of turning to it over time.
    /// </summary>
    public PointClickDudeMover(Dude dude, IEnumerable<NavigationNode> path, Action onArrived, Action<NavigationNode> onArrivingAtNextNode, bool noBlend)
        : this(dude, path, onArrived)
    {
        _onArrivingAtNextNode = onArrivingAtNextNode;
        if (noBlend && Active && DeltaTransformed.sqrMagnitude > 0)
        {
            dude.transform.localRotation = Quaternion.LookRotation(DeltaTransformed, Vector3.up);
        }
    }
    #endregion

    #region IDudeMover implementation
    /// <summary>
    /// Returns if the mover is active.
    /// </summary>
    public bool Active
    {
        // Advances first, so reaching the last node makes the mover inactive at once.
        get { 
            RenewPath();

            return _path.Count > 0; 
        }
    }
    /// <summary>
    /// Returns the position translation, taking into account the collision matrix.
    /// </summary>
    public Vector3 DeltaTransformed
    {
        get { 
            RenewPath(); 

            // Peek throws on an empty queue; read this only while Active is true.
            var delta = _path.Peek().Center - _dude.transform.position;
			if (_run)
			{
				// Height is ignored; the flat direction is scaled to the run or walk speed.
				return new Vector3(delta.x, 0, delta.z).normalized * _dude.PointClickRunSpeedNormalized;
			}

			return new Vector3(delta.x, 0, delta.z).normalized * _dude.PointClickSpeedNormalized; 
        }
    }
    /// <summary>
    /// The callback to call when the commanded point has been reached.
    /// </summary>
    public Action OnFinished
    {
        get { return _onFinished; }
    }
    /// <summary>
    /// Callback to call when the mover has been canceled.
    /// </summary>
    public Action OnCanceled
    {
        get { return _onCanceled; }
    }

    /// <summary>
    /// Returns if the target rotation has been reached. If you implement your own dude mover, please return false if you want to take care of the rotation yourself.
    /// Otherwise the dude controller will assign the dude the given rotation as soon as the targetpoint has been reached.
    /// </summary>
    public virtual bool TargetRotationReached
    {
        // The base mover never asks for a rotation.
        get { return true; }
    }

    /// <summary>
    /// Defines the rotation the dude should have as soon as the point has been reached
    /// </summary>
    public virtual Quaternion TargetRotation
    {
        get { return Quaternion.identity; }
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Checks if the current point has been reached and picks the next point.
    /// </summary>
    private void RenewPath()
    {
        // At most one node is dropped per call, compared by Equals.
        if(_path.Count > 0 && Equals(_dude.ActualNavigationNode, _path.Peek()))
        {
            if (_onArrivingAtNextNode != null)
            {
                _onArrivingAtNextNode(_path.Peek());
            }
            _path.Dequeue();
        }
    }
    #endregion

}
