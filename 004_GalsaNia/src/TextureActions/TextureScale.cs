/*
 * Builds new textures of a target size, without mipmaps and in the source's format, by sampling
 * the source. The source is only read, and each result is applied before it is returned.
 */
using UnityEngine;

namespace TextureActions
{
	public static class TextureScale
	{
		public static Texture2D ScaleBilinear(Texture2D source, int targetWidth, int targetHeight)
		{
			Texture2D texture = new Texture2D(targetWidth, targetHeight, source.format, false);
			texture.filterMode = FilterMode.Bilinear;
			for (int y = 0; y < texture.height; y++)
			{
				for (int x = 0; x < texture.width; x++)
				{
					// The coordinates run from 0 up to (width - 1) / width, so a target 4 wide
					// samples at u = 0, 0.25, 0.5 and 0.75.
					Color color = source.GetPixelBilinear((float)x / (float)texture.width, (float)y / (float)texture.height);
					texture.SetPixel(x, y, color);
				}
			}
			texture.Apply();
			return texture;
		}

		public static Texture2D ScalePoint(Texture2D source, int targetWidth, int targetHeight)
		{
			Texture2D texture = new Texture2D(targetWidth, targetHeight, source.format, false);
			texture.filterMode = FilterMode.Point;
			// incY is the height ratio and drives sampleY; incX drives sampleX. Example: a
			// source 256 wide scaled to 64 steps 4 source columns per target column.
			float incY = (float)source.height / (float)targetHeight;
			float incX = (float)source.width / (float)targetWidth;
			for (int y = 0; y < texture.height; y++)
			{
				for (int x = 0; x < texture.width; x++)
				{
					// The cast truncates: with incX 4, target column 3 reads source column 12.
					// When scaling up, incX 0.5 maps target columns 0 and 1 to source column 0.
					int sampleX = (int)(x * incX);
					int sampleY = (int)(y * incY);
					Color color = source.GetPixel(sampleX, sampleY);
					texture.SetPixel(x, y, color);
				}
			}
			texture.Apply();
			return texture;
		}
	}
}
