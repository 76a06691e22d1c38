/*
 * Handler contract: AddBehaviour registers an IDudeBehaviour, HandleBehaviours takes a params
 * trigger array, UpdateBehaviours takes nothing, and GetBehaviours enumerates the behaviours.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Dude.Behaviours
{
	public interface IDudeBehaviourHandler
	{
		void HandleBehaviours(params object[] triggers);
		void AddBehaviour(IDudeBehaviour behaviour);
		void UpdateBehaviours();
        IEnumerable<IDudeBehaviour> GetBehaviours();
	}
}
