/*
 * Static helpers that turn a follower id into localization keys and a cached icon sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Follower
{
	public static class FollowerUtils
	{
		#region methods


		public static string GetName(string followerId)
		{
			// For the id scout the key is follower_scout_name, and GetDescription uses
			// follower_scout_description.
			return Loca.Get("follower_" + followerId + "_name");
		}

		public static string GetDescription(string followerId)
		{
			return Loca.Get("follower_" + followerId + "_description");
		}

		public static Sprite GetFollowerImageSprite(string followerId) 
		{
			return GetSprite(followerId);
		}

		#endregion


		#region private members

		private static Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

		private static Sprite GetSprite(string followerId)
		{
			Sprite result;
			
			if (_sprites.TryGetValue(followerId,out result))
			{
				return result;
			}

			// Resources.Load returns null when no sprite exists at this path. That null is cached
			// too, so a missing icon is looked up only once.
			result = Resources.Load<Sprite>("Sprites/Icons/UI/icon_"+followerId);
			_sprites.Add(followerId, result);
			
			return result;
		}

		#endregion
	}
}
