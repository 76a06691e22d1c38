/*
 * Actor controller contract covering animation play, visual states and aborts, and path following
 * with a position tolerance and a MotionActionResult callback. It also covers target rotation,
 * position and look-at, forced placement, and queries for pose, direction, motion state and
 * distance to the target.
 */
using GalsaNia.Animations;
using UnityEngine;
using System;

namespace GalsaNia.Scripts.Actors
{
	public interface IActorController
	{
		float DefaultMovementSpeed { get; set; }
		float GetDistanceToTarget();
		
		/// <summary>
		/// abortFadeTime defaults to -1, while the fadeTime of AbortCurrentAnimation defaults to 0.
		/// </summary>
		void PlayAnimation (string animName, AnimationCompleteCallback onAnimComplete = null, float abortFadeTime = -1);
		void SetVisualState (string visualStateName, AnimationCompleteCallback onAnimComplete = null);
		void StopAnimation();
		
		void MoveOnPath (Path path, float posTolerance, Action<MotionActionResult> callback = null);
		void StopMove ();
		
		void SetTargetRotation (Quaternion rot, float tolerance = 0);
		void SetTargetPosition (Vector3 pos);
		void SetLookAtPosition (Vector3 targetPosition, float tolerance = 0);
		
		void ForcePosition (Vector3 pos);
		
		void AbortCurrentAnimation (float fadeTime = 0.0f);
		
		bool IsTargetRotationReached();
		
		AutoAnimationController GetAutoAnimationController();
		MotionState GetMotionState();
		
		Vector3 GetPosition();
		Quaternion GetRotation();
		Vector3 GetForwardDir();
	}
}
