/*
 * Follower ability hooks that receive a VOFollower to extend data, react to selection, or fill a
 * backend parameter dictionary; JSON goes through IFollowerAbilityConverter.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Follower.Abilities
{
	[JsonConverter(typeof (IFollowerAbilityConverter))]
	public interface IFollowerAbility
	{
		void ExtendData(VOFollower data);

		void FollowerSelected(VOFollower follower);

		void AddBackendParams(VOFollower follower, Dictionary<string, object> backendParams);
	}
}
