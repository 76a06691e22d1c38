/*
 * One credits page holding either a sprite or a text; each constructor sets one and leaves the
 * other null.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Credits
{
	public class CreditsPage
	{
		public Sprite Sprite;
		public string Text;

		public CreditsPage(Sprite sprite)
		{
			Sprite = sprite;
		}

		public CreditsPage(string text)
		{
			Text = text;
		}
	}
}
