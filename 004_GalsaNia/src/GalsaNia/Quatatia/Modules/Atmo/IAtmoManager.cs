/*
 * Lookup contract: one world trigger by id, and a list of atmo objects by name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Atmo
{
	public interface IAtmoManager
	{
		GameObject GetWorldTrigger(string id);
		List<GameObject> GetAtmoObjectsByName(string name);
	}
}
