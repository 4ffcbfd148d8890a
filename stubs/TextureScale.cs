// Replacement for the outside script TextureScale: resizes a texture's pixels bilinearly.
using UnityEngine;

public class TextureScale
{
	public static void Bilinear(Texture2D tex, int new_width, int new_height)
	{
		Color[] old = tex.GetPixels();
		int w = tex.width, h = tex.height;
		Color[] pixels = new Color[new_width * new_height];
		for (int y = 0; y < new_height; y++)
		{
			float fy = new_height > 1 ? y * (h - 1f) / (new_height - 1) : 0;
			int y0 = (int)fy, y1 = min(y0 + 1, h - 1);
			for (int x = 0; x < new_width; x++)
			{
				float fx = new_width > 1 ? x * (w - 1f) / (new_width - 1) : 0;
				int x0 = (int)fx, x1 = min(x0 + 1, w - 1);
				Color top = lerp(old[y0 * w + x0], old[y0 * w + x1], fx - x0);
				Color bottom = lerp(old[y1 * w + x0], old[y1 * w + x1], fx - x0);
				pixels[y * new_width + x] = lerp(top, bottom, fy - y0);
			}
		}
		tex.Resize(new_width, new_height);
		tex.SetPixels(pixels);
	}

	static int min(int a, int b) => a < b ? a : b;
	static Color lerp(Color a, Color b, float t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
}
