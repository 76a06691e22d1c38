using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;

/// <summary>
/// PointClickDudeMover implementation, additional rotating the dude after the end was reached.
/// </summary>
public class PointClickDudeRotateMove : PointClickDudeMover
{

    private Quaternion _targetRotation;

    /// <summary>
    /// Creates a new PointClickDudeRotateMove instance
    /// </summary>
    /// <param name="dude">Dude instance.</param>
    /// <param name="path">Path to the commanded point.</param>
    /// <param name="onFinished">Callback to call when the commanded point has been reached.</param>
    /// <param name="onCanceled">Callback to call when the mover has been canceled.</param>
    /// <param name="targetRotation">Target rotation of the dude when the move and the rotation have been finished.</param>
	public PointClickDudeRotateMove(Dude dude, IEnumerable<NavigationNode> path, Action onFinished, Action onCanceled, Quaternion targetRotation) : base(dude, path, onFinished, onCanceled)
    {
        _targetRotation = targetRotation;
    }

    #region IDudeMover override
    /// <summary>
    /// Defines the rotation the dude should have as soon as the point has been reached
    /// </summary>
    public override Quaternion TargetRotation
    {
        get { return _targetRotation; }
    }

    /// <summary>
    /// Returns if the target rotation has been reached.
    /// </summary>
    public override bool TargetRotationReached
    {
        get 
        {
            // Reached within 5 degrees either side.
            return Math.Abs(DeltaRotationAngle) <= 5;
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Returns the signed angle between the current rotation and the target rotation.
    /// </summary>
    public float DeltaRotationAngle
    {
        // DeltaAngle maps to -180..180, so 350 degrees becomes -10.
        get { return Mathf.DeltaAngle(0, DeltaRotation.eulerAngles.y); }
    }

    /// <summary>
    /// Returns the difference of the rotations between the current rotation and the target rotation.
    /// </summary>
    public Quaternion DeltaRotation
    {
        // Rotation from the current orientation to the target.
        get { return _targetRotation * Quaternion.Inverse(_dude.transform.rotation); }
    }

    #endregion
}
