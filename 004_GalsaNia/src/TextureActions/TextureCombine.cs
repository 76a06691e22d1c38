/*
 * Pastes an overlay texture into a background at an offset, optionally blending the overlay's
 * translucent pixels with the background pixels beneath them. The blend is written into the
 * overlay in place, then the overlay's original pixels are put back after the copy. Both textures
 * need to be readable for GetPixel and SetPixel.
 */
using UnityEngine;

namespace TextureActions
{
	public static class TextureCombine
	{
		public static Texture2D Combine(Texture2D textureBackground, Texture2D textureOverlay, Vector2 textureOverlayOffset, bool mergeAlphaPixel, bool applyChanges = true)
		{
			Color[] originalOverlayPixels = textureOverlay.GetPixels();
			for (int y = 0; y < textureOverlay.height; y++)
			{
				for (int x = 0; x < textureOverlay.width; x++)
				{
					if (textureOverlay.GetPixel(x, y).a < 1f)
					{
						Color colorInTextureOverlay = textureOverlay.GetPixel(x, y);
						Color colorInTextureBackground = textureBackground.GetPixel((int)textureOverlayOffset.x + x, (int)textureOverlayOffset.y + y);
						// An overlay alpha of 0.25 weights the background by 0.75. The alpha
						// channel is interpolated as well, so the result keeps a blended alpha
						// instead of becoming 1.
						Color blendedColor = Color.Lerp(colorInTextureOverlay, colorInTextureBackground, 1f - colorInTextureOverlay.a);
						textureOverlay.SetPixel(x, y, mergeAlphaPixel ? blendedColor : colorInTextureOverlay);
					}
				}
			}
			textureBackground.SetPixels((int)textureOverlayOffset.x, (int)textureOverlayOffset.y, textureOverlay.width, textureOverlay.height, textureOverlay.GetPixels());
			textureOverlay.SetPixels(originalOverlayPixels);

			if (applyChanges)
			{
				textureBackground.Apply();
			}
			textureOverlay.Apply();

			return textureBackground;
		}
	}
}
