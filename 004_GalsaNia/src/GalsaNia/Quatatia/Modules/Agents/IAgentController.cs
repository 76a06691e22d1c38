/*
 * Controller contract for an agent tied to a settable GameEntity. It covers movement to navigation
 * nodes or cells at Walk or Run speed with optional finish and cancel callbacks, rotation targets,
 * named special animations and visual states, and calls to stop, update and reset the agent. An
 * Initialized flag and the AAC are read-only.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Animations;
using GalsaNia.Quatatia.Terrain.Navigation;
using System;
using GalsaNia.Animations.Config;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agents
{
	public interface IAgentController
	{
		GameEntity Entity { get; set; }
		bool Initialized { get; }

		AutoAnimationController AAC { get; }
		/// <summary>
		/// The first overload leaves rotation out, and the second also takes a target rotation
		/// vector; both default their callbacks to null.
		/// </summary>
		void SetMovementTarget (NavigationNode node, MoveSpeed speed, Action onFinished = null,	Action onCanceled = null);
		void SetMovementTarget (NavigationNode node, Vector3 targetRotation, MoveSpeed speed, Action onFinished = null, Action onCanceled = null);
		void SetTargetRotation (Vector3 targetRotation, Action onFinished = null);
		Vector3 CurrentRotation { get; }
		void StopMovement();

		// animation
		void PlaySpecialAnimation (string animationName, AnimationCompleteCallback callback = null, bool immediately = false);
		void SetVisualState (string visualState, AnimationCompleteCallback callback = null);
		
		// movement
		bool Moving { get; }
		void MoveToCell(Cell cell);

		// agent
		void StopAgent ();
		void UpdateAgent ();

		void Reset();

	}
}
