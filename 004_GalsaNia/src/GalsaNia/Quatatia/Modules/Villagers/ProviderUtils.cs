/*
 * Loads provider icon sprites from Resources using the path Sprites/Icons/UI/icon_ plus the id,
 * and caches each result by id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Villagers
{
	public static class ProviderUtils
	{
		static Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

		public static Sprite GetProviderImageSprite( string providerId )
		{
			return GetSprite( providerId );
		}

		private static Sprite GetSprite( string providerId )
		{
			if ( providerId == null )
				return null;

			Sprite value;

			if ( _sprites.TryGetValue( providerId, out value ) )
				return value;

			value = Resources.Load<Sprite>( "Sprites/Icons/UI/icon_" + (providerId ?? "star") );

			// A failed load caches null too, so a missing icon is not looked up again.
			_sprites.Add( providerId, value );

			return value;
		}
	}
}
