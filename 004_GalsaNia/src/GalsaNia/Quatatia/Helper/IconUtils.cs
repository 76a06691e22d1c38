/*
 * Loads sprites by name from the UI icon or tip icon Resources folders; Resources.Load returns
 * null when none matches.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Helper
{
	public static class IconUtils
	{
		public static Sprite GetIcon(string name)
		{
			return Resources.Load<Sprite>("Sprites/Icons/UI/" + name);
		}
		
		public static Sprite GetTipIcon(string name)
		{
			return Resources.Load<Sprite>("Sprites/Icons/Tips/" + name);
		}
	}
}
