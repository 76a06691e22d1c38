/*
 * A path blocker that blocks only while the entity's flags satisfy RequiredStateFlags and
 * ForbiddenStateFlags and the blocker is not bypassed. Update blocks or unblocks when that
 * condition changes and otherwise checks for a position change.
 */
using UnityEngine;
using GalsaNia.Quatatia.Terrain;


namespace GalsaNia.Scripts.Rendering
{
	public class VisualStateBlockerComponent : PathBlockerComponent
	{
		/// <summary>
		/// With both lists empty the condition always holds, so the blocker is active unless
		/// bypassed.
		/// </summary>
		public string[] RequiredStateFlags = new string[0];
		public string[] ForbiddenStateFlags = new string[0];
		private IVisualGameEntityBinding _entityBinding;

		private bool _active;

		public VisualStateBlockerComponent()
		{}

		public void Start()
		{
			_entityBinding = gameObject.GetComponentInParent<IVisualGameEntityBinding>();
		}

		public void Update()
		{
			var wasBlocking = IsStateGiven();
			if (_bypassed)
			{
				wasBlocking = false;
			}
			
			if (wasBlocking != _active)
			{
				// EDGE
				_active = wasBlocking;
				// _active is set first so that the BlockPath override below lets the call through.
				if (_active == false)
				{
					UnblockPath();
				}
				else
				{
					BlockPath();
				}
			}
			else
			{
				CheckPositionChange();
			}
		}

		public override void BlockPath()
		{
			// Calls from outside, such as ParkRenderComponent customising a prefab, do nothing
			// until the state condition has made the blocker active.
			if (_active)
			{
				base.BlockPath();
			}
		}

		/// <summary>
		/// Checks the entity's visual state flags.
		/// </summary>
		/// <returns><c>true</c>, if all required flags are set and no forbidden flag is set, <c>false</c> otherwise.</returns>
		private bool IsStateGiven()
		{
			foreach(var requiredState in RequiredStateFlags)
			{
				if (!_entityBinding.HasStateFlag(requiredState))
					return false;
			}

			foreach(var forbiddenState in ForbiddenStateFlags)
			{
				if (_entityBinding.HasStateFlag(forbiddenState))
					return false;
			}

			return true;
		}
	}
}	
