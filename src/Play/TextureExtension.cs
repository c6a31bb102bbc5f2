/*
 * Texture2D.isBogus(): true for a texture that LoadImage could not fill. Unity leaves such a texture
 * as its 8x8 "missing" picture; a screenshot is never that small.
 */
using UnityEngine;

namespace Play
{
	public static class TextureExtension
	{
		public static bool isBogus (this Texture2D texture) {
			return texture == null || (texture.width <= 8 && texture.height <= 8);
		}
	}
}
