using UnityEngine;

namespace galneZo
{
	/// <summary>
	/// Pixel-array blits for the SingleQuad image: every array holds whole texture rows, bottom row
	/// first, as GetPixels32 returns them, so a texture's array has tex.width pixels per row. The
	/// callers flip atlas rects (which count y from the top) themselves. Pixels that fall outside a
	/// texture are skipped.
	/// </summary>
	public static class Texture2D_Extended
	{
		public static Color32 Color32_Clear = new Color32(0, 0, 0, 0);

		/// <summary>
		/// Fills the w x h block at the texture's origin with one colour.
		/// </summary>
		public static void FloodFillArea32(this Texture2D tex, int w, int h, Color32 color, ref Color32[] pixels)
		{
			w = Mathf.Min(w, tex.width);
			h = Mathf.Min(h, tex.height);
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					pixels[y * tex.width + x] = color;
				}
			}
		}

		/// <summary>
		/// Copies the w x h block at (x, y) out of allPixels, the whole pixel array of tex. The result
		/// has w pixels per row.
		/// </summary>
		public static Color32[] GetPixels32_InRegion(this Texture2D tex, int x, int y, int w, int h, ref Color32[] allPixels)
		{
			Color32[] region = new Color32[Mathf.Max(w, 0) * Mathf.Max(h, 0)];
			for (int j = 0; j < h; j++)
			{
				if (y + j < 0 || y + j >= tex.height)
					continue;
				for (int i = 0; i < w; i++)
				{
					if (x + i < 0 || x + i >= tex.width)
						continue;
					region[j * w + i] = allPixels[(y + j) * tex.width + x + i];
				}
			}
			return region;
		}

		/// <summary>
		/// Writes the w x h block src (w pixels per row) into dest, the whole pixel array of tex, at
		/// (x, y).
		/// </summary>
		public static void SetPixels32_InRegion(this Texture2D tex, int x, int y, int w, int h, Color32[] src, ref Color32[] dest)
		{
			for (int j = 0; j < h; j++)
			{
				if (y + j < 0 || y + j >= tex.height)
					continue;
				for (int i = 0; i < w; i++)
				{
					if (x + i < 0 || x + i >= tex.width)
						continue;
					dest[(y + j) * tex.width + x + i] = src[j * w + i];
				}
			}
		}

		/// <summary>
		/// Repeats the srcRect part of src (a block srcRect.width pixels wide) over rcDest of tex at
		/// its own size, starting at rcDest's bottom-left corner; the last column and row of tiles
		/// are cut off at rcDest's right and top edges.
		/// </summary>
		public static void DrawTextureTiled32(this Texture2D tex, Rect rcDest, Color32[] src, Rect srcRect, ref Color32[] dest)
		{
			int sx = (int)srcRect.x, sy = (int)srcRect.y;
			int sw = (int)srcRect.width, sh = (int)srcRect.height;
			int dx = (int)rcDest.x, dy = (int)rcDest.y;
			int dw = (int)rcDest.width, dh = (int)rcDest.height;
			if (sw <= 0 || sh <= 0)
				return;

			for (int j = 0; j < dh; j++)
			{
				if (dy + j < 0 || dy + j >= tex.height)
					continue;
				int v = sy + j % sh;
				for (int i = 0; i < dw; i++)
				{
					if (dx + i < 0 || dx + i >= tex.width)
						continue;
					dest[(dy + j) * tex.width + dx + i] = src[v * sw + sx + i % sw];
				}
			}
		}

		/// <summary>
		/// Scales the srcRect part of src (a block srcRect.width pixels wide) onto rcDest of tex with
		/// nearest-pixel sampling: each destination pixel takes the source pixel under its centre.
		/// </summary>
		public static void DrawTextureStretched_Point32(this Texture2D tex, Rect rcDest, Color32[] src, Rect srcRect, ref Color32[] dest)
		{
			int sx = (int)srcRect.x, sy = (int)srcRect.y;
			int sw = (int)srcRect.width, sh = (int)srcRect.height;
			int dx = (int)rcDest.x, dy = (int)rcDest.y;
			int dw = (int)rcDest.width, dh = (int)rcDest.height;
			if (sw <= 0 || sh <= 0)
				return;

			for (int j = 0; j < dh; j++)
			{
				if (dy + j < 0 || dy + j >= tex.height)
					continue;
				int v = sy + Mathf.Min((int)((j + 0.5f) * sh / dh), sh - 1);
				for (int i = 0; i < dw; i++)
				{
					if (dx + i < 0 || dx + i >= tex.width)
						continue;
					int u = sx + Mathf.Min((int)((i + 0.5f) * sw / dw), sw - 1);
					dest[(dy + j) * tex.width + dx + i] = src[v * sw + u];
				}
			}
		}
	}
}
