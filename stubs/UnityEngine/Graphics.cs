// Stand-in for Unity's rendering, sound and animation components: they hold their values; nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public enum TextureFormat { RGB24, ARGB32 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { Resize(width, height); }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public Color[] GetPixels() => (Color[])pixels.Clone();
		public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
			return true;
		}
		public void Apply() { }
		// Nothing is rendered: the screen reads blank.
		public void ReadPixels(Rect source, int x, int y)
		{
			for (int j = 0; j < (int)source.height && j + y < height; j++)
				for (int i = 0; i < (int)source.width && i + x < width; i++)
					pixels[(j + y) * width + i + x] = new Color(0, 0, 0, 1);
		}
		// The stand-in's own plain layout: "TEX2", width, height, then RGB bytes.
		public byte[] EncodeToJPG(int quality)
		{
			// quality is ignored here, while Unity uses it to set the JPG compression.
			MemoryStream m = new MemoryStream();
			BinaryWriter w = new BinaryWriter(m);
			w.Write(new[] { (byte)'T', (byte)'E', (byte)'X', (byte)'2' });
			w.Write(width);
			w.Write(height);
			foreach (Color c in pixels)
				w.Write(new[] { (byte)(Math.Clamp(c.r, 0, 1) * 255), (byte)(Math.Clamp(c.g, 0, 1) * 255), (byte)(Math.Clamp(c.b, 0, 1) * 255) });
			return m.ToArray();
		}
		/// <summary>
		/// Accepts only the layout that EncodeToJPG writes and returns false for anything else,
		/// where Unity decodes PNG and JPG data.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (data.Length < 12 || data[0] != 'T' || data[1] != 'E' || data[2] != 'X' || data[3] != '2') return false;
			int w = BitConverter.ToInt32(data, 4), h = BitConverter.ToInt32(data, 8);
			if (data.Length < 12 + w * h * 3) return false;
			Resize(w, h);
			for (int i = 0; i < w * h; i++)
				pixels[i] = new Color(data[12 + i * 3] / 255f, data[13 + i * 3] / 255f, data[14 + i * 3] / 255f);
			return true;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		/// <summary>
		/// rect and pivot are dropped here, while Unity keeps both on the sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
	}

	public class AudioClip : Object { }
	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volume_scale) { }
	}

	public class Animation : Behaviour { }
	public class Animator : Behaviour
	{
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public void SetInteger(string name, int value) => ints[name] = value;
		public void SetTrigger(string name) { }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}
	public class Text : Graphic
	{
		public string text = "";
	}
	public class Image : Graphic
	{
		public Sprite sprite;
	}
	public class InputField : Behaviour
	{
		public string text = "";
		public void Select() { }
	}
	public class ScrollRect : Behaviour
	{
		public float horizontalNormalizedPosition, verticalNormalizedPosition;
		public Vector2 normalizedPosition
		{
			get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
			set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData data); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData data); }
}
