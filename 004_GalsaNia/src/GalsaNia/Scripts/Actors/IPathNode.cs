/*
 * Path node contract: a settable target position and a distance from a given point.
 */
using GalsaNia.Core.Game;
using UnityEngine;

namespace GalsaNia.Scripts.Actors
{
	public interface IPathNode
	{
		float Distance (Vector3 pos);
		Vector3 TargetPosition { get; set; }
	}
}
