/*
 * Behaviour contract with a settable Dude owner: Triggered checks a params array of arguments,
 * Execute returns a bool, and Priority gives its DudeBehaviourPriority.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Dude.Behaviours
{
	public interface IDudeBehaviour
	{
        Dude Owner { get; set; } 
        string Name { get; }
		bool Triggered (params object[] triggerParameters);
		bool Execute();
		void ShowCause ();
		DudeBehaviourPriority Priority { get; }
	}
}
