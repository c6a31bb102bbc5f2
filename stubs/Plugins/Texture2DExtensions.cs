// Stand-in for the Texture2DExtensions plug-in (only what src/ calls): Rotate and Mirror of a Texture2D's
// pixels, in place. Pixels are row by row from the bottom-left, as GetPixels gives them.
using UnityEngine;

namespace Texture2DExtensions
{
	public static class Texture2DExtensionMethods
	{
		/// <summary>
		/// Turns the picture counter-clockwise by angle degrees (a multiple of 90; others are rounded to one),
		/// as a Transform turned by angle about z shows it. A quarter turn swaps width and height.
		/// </summary>
		public static void Rotate(this Texture2D texture, int angle)
		{
			int quarters = ((int)System.Math.Round(angle / 90.0) % 4 + 4) % 4;
			if (quarters == 0) return;
			int w = texture.width;
			int h = texture.height;
			Color[] src = texture.GetPixels();
			int nw = quarters == 2 ? w : h;
			int nh = quarters == 2 ? h : w;
			Color[] dst = new Color[src.Length];
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					int nx, ny;
					if (quarters == 1) { nx = h - 1 - y; ny = x; }
					else if (quarters == 2) { nx = w - 1 - x; ny = h - 1 - y; }
					else { nx = y; ny = w - 1 - x; }
					dst[ny * nw + nx] = src[y * w + x];
				}
			}
			if (nw != w) texture.Resize(nw, nh);
			texture.SetPixels(dst);
			texture.Apply();
		}

		/// <summary>Flips the picture left-right when horizontal, upside-down when vertical.</summary>
		public static void Mirror(this Texture2D texture, bool horizontal, bool vertical)
		{
			int w = texture.width;
			int h = texture.height;
			Color[] src = texture.GetPixels();
			Color[] dst = new Color[src.Length];
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					int sx = horizontal ? w - 1 - x : x;
					int sy = vertical ? h - 1 - y : y;
					dst[y * w + x] = src[sy * w + sx];
				}
			}
			texture.SetPixels(dst);
			texture.Apply();
		}
	}
}
