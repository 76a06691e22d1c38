/*
 * Read-only view of a mover's activity, movement delta, target rotation and callbacks.
 */
using System;
using UnityEngine;

public interface IDudeMover
{
    bool Active { get; }
    Vector3 DeltaTransformed { get; }
    Action OnFinished { get; }
    Action OnCanceled { get; }

    Quaternion TargetRotation { get; }
    bool TargetRotationReached { get; }
}
