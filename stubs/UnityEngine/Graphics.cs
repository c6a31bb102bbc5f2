// Stand-in for the Unity engine's graphics, audio and animation side: Texture, Texture2D (a real 8-bit pixel
// buffer; PNG through StbImageSharp / StbImageWriteSharp), Sprite, RenderTexture, Shader, Material, Renderer,
// SpriteRenderer, Camera, ParticleSystem, Canvas, UIVertex, Animator, AudioClip and AudioSource.
// Nothing is drawn and nothing sounds: the screen and render textures read back blank (opaque black).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ReadComponents = StbImageSharp.ColorComponents;
using WriteComponents = StbImageWriteSharp.ColorComponents;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object
	{
		protected Texture() { }

		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
	}

	public class Texture2D : Texture
	{
		int m_Width;
		int m_Height;
		Color32[] m_Pixels;
		TextureFormat m_Format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }

		/// <summary>
		/// mipmap and linear are ignored: only the format and the size are kept, and no mip levels
		/// are made, unlike Unity, which builds a mip chain when mipmap is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			m_Format = format;
			Allocate(width, height);
		}

		void Allocate(int width, int height)
		{
			m_Width = Math.Max(0, width);
			m_Height = Math.Max(0, height);
			m_Pixels = new Color32[m_Width * m_Height];
			if (!HasAlpha) {
				for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i].a = 255;
			}
		}

		public override int width { get { return m_Width; } }
		public override int height { get { return m_Height; } }

		bool HasAlpha { get { return m_Format != TextureFormat.RGB24; } }

		Color32 Store(Color c)
		{
			Color32 p = c;
			if (!HasAlpha) p.a = 255;
			return p;
		}

		// Pixel (x, y) with y = 0 at the bottom, clamped or repeated by wrapMode as Unity does.
		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Clamp) {
				x = Mathf.Clamp(x, 0, m_Width - 1);
				y = Mathf.Clamp(y, 0, m_Height - 1);
			} else {
				x = ((x % m_Width) + m_Width) % m_Width;
				y = ((y % m_Height) + m_Height) % m_Height;
			}
			return y * m_Width + x;
		}

		public bool Resize(int width, int height)
		{
			Allocate(width, height);
			return true;
		}

		public Color GetPixel(int x, int y)
		{
			if (m_Pixels.Length == 0) return Color.clear;
			return m_Pixels[Index(x, y)];
		}

		public Color[] GetPixels()
		{
			return GetPixels(0, 0, m_Width, m_Height);
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height)
				throw new ArgumentException("Texture2D.GetPixels: the block is outside the texture");
			Color[] colors = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					colors[j * blockWidth + i] = m_Pixels[(y + j) * m_Width + x + i];
			return colors;
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (m_Pixels.Length == 0) return;
			m_Pixels[Index(x, y)] = Store(color);
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels(0, 0, m_Width, m_Height, colors);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length != blockWidth * blockHeight)
				throw new ArgumentException("Texture2D.SetPixels: array size mismatch");
			if (x < 0 || y < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height)
				throw new ArgumentException("Texture2D.SetPixels: the block is outside the texture");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					m_Pixels[(y + j) * m_Width + x + i] = Store(colors[j * blockWidth + i]);
		}

		/// <summary>Uploads to the GPU under Unity; the pixel buffer here is already what is read.</summary>
		public void Apply() { }

		/// <summary>Reads the active RenderTexture, or the screen; both are blank (opaque black) here.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int w = (int)source.width, h = (int)source.height;
			for (int j = 0; j < h; j++) {
				int y = destY + j;
				if (y < 0 || y >= m_Height) continue;
				for (int i = 0; i < w; i++) {
					int x = destX + i;
					if (x < 0 || x >= m_Width) continue;
					m_Pixels[y * m_Width + x] = Store(Color.black);
				}
			}
		}

		/// <summary>Decodes a PNG or JPG into this texture, taking the image's size. False when the data is no image.</summary>
		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult image = null;
			try {
				if (data != null && data.Length > 0) image = StbImageSharp.ImageResult.FromMemory(data, ReadComponents.RedGreenBlueAlpha);
			} catch (Exception) {
			}
			if (image == null || image.Data == null) {
				Allocate(8, 8);		// as Unity leaves a texture whose data it could not read
				return false;
			}
			bool png = data.Length > 4 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
			m_Format = png ? TextureFormat.ARGB32 : TextureFormat.RGB24;
			Allocate(image.Width, image.Height);
			byte[] d = image.Data;
			for (int row = 0; row < m_Height; row++) {
				int dst = (m_Height - 1 - row) * m_Width;
				for (int col = 0; col < m_Width; col++) {
					int s = (row * m_Width + col) * 4;
					m_Pixels[dst + col] = new Color32(d[s], d[s + 1], d[s + 2], HasAlpha ? d[s + 3] : (byte)255);
				}
			}
			return true;
		}

		public byte[] EncodeToPNG()
		{
			if (m_Width == 0 || m_Height == 0) return null;
			int comps = HasAlpha ? 4 : 3;
			byte[] d = new byte[m_Width * m_Height * comps];
			for (int row = 0; row < m_Height; row++) {
				int src = (m_Height - 1 - row) * m_Width;
				for (int col = 0; col < m_Width; col++) {
					Color32 p = m_Pixels[src + col];
					int o = (row * m_Width + col) * comps;
					d[o] = p.r; d[o + 1] = p.g; d[o + 2] = p.b;
					if (comps == 4) d[o + 3] = p.a;
				}
			}
			using (MemoryStream ms = new MemoryStream()) {
				new StbImageWriteSharp.ImageWriter().WritePng(d, m_Width, m_Height,
					comps == 4 ? WriteComponents.RedGreenBlueAlpha : WriteComponents.RedGreenBlue, ms);
				return ms.ToArray();
			}
		}
	}

	/// <summary>Application.CaptureScreenshot's file: the screen is never drawn, so the picture is blank.</summary>
	internal static class BlankScreenshot
	{
		internal static void WriteBlankPng(string path)
		{
			Texture2D screen = new Texture2D(EngineHost.ScreenWidth, EngineHost.ScreenHeight, TextureFormat.RGB24, false);
			screen.ReadPixels(new Rect(0, 0, screen.width, screen.height), 0, 0);
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllBytes(path, screen.EncodeToPNG());
		}
	}

	public class Sprite : Object
	{
		Texture2D m_Texture;
		Rect m_Rect;

		Sprite() { }

		/// <summary>Nothing is drawn, so the pivot is not kept.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			if (texture == null) return null;
			Sprite s = new Sprite();
			s.m_Texture = texture;
			s.m_Rect = rect;
			return s;
		}

		public Texture2D texture { get { return m_Texture; } }
		public Rect textureRect { get { return m_Rect; } }
	}

	public class RenderTexture : Texture
	{
		int m_Width;
		int m_Height;

		/// <summary>
		/// depth is ignored here, while Unity's render texture also gets a depth buffer of that
		/// many bits.
		/// </summary>
		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
		}

		public override int width { get { return m_Width; } }
		public override int height { get { return m_Height; } }
		public bool enableRandomWrite { get; set; }

		/// <summary>Where ReadPixels reads from (null: the screen).</summary>
		public static RenderTexture active { get; set; }
	}

	public class Shader : Object
	{
		Shader() { }

		/// <summary>
		/// This always returns a new Shader with the requested name, while Unity returns null for a
		/// name it has no shader for.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Shader shader { get; set; }

		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { Texture t; return m_Textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float f; return m_Floats.TryGetValue(propertyName, out f) ? f : 0f; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class ParticleSystem : Component
	{
		public float startLifetime { get; set; } = 5f;
	}

	public class Canvas : Behaviour
	{
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}

	public class Camera : Behaviour
	{
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }

		/// <summary>The first enabled Camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>()) {
					if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				Rect r = rect;
				float x0 = Mathf.Clamp01(r.xMin), x1 = Mathf.Clamp01(r.xMax);
				float y0 = Mathf.Clamp01(r.yMin), y1 = Mathf.Clamp01(r.yMax);
				return new Rect(x0 * w, y0 * h, (x1 - x0) * w, (y1 - y0) * h);
			}
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
		}

		static Dictionary<Type, MethodInfo> postRender = new Dictionary<Type, MethodInfo>();

		// The camera "renders" after the frame's scripts: OnPostRender of the behaviours on its object
		// runs then (as a coroutine when it returns an IEnumerator, as Unity allows).
		void LateUpdate()
		{
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) {
				if (b == null || !b.enabled) continue;
				MethodInfo m;
				Type t = b.GetType();
				if (!postRender.TryGetValue(t, out m)) {
					m = t.GetMethod("OnPostRender", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
					postRender[t] = m;
				}
				if (m == null) continue;
				IEnumerator routine = m.Invoke(b, null) as IEnumerator;
				if (routine != null) b.StartCoroutine(routine);
			}
		}
	}

	public class Animator : Behaviour
	{
		// Bools and triggers by name; a trigger stays set until ResetTrigger (no state machine consumes it).
		Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

		public float speed { get; set; } = 1f;

		public void SetTrigger(string name) { m_Bools[name] = true; }
		public void ResetTrigger(string name) { m_Bools[name] = false; }
		public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }
	}

	public class AudioClip : Object
	{
		AudioClip() { }

		/// <summary>
		/// channels and stream are dropped here, while Unity's clip keeps its channel count and can
		/// stream its data.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c.samples = lengthSamples;
			c.frequency = frequency;
			return c;
		}

		public int samples { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
	}

	/// <summary>Plays nothing: keeps what is set, and is "playing" for the clip's length (or while looping).</summary>
	public class AudioSource : Behaviour
	{
		float m_Volume = 1f;
		bool m_Playing;
		float m_StartTime;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }

		public bool isPlaying
		{
			get
			{
				if (!m_Playing || clip == null || !enabled || !gameObject.activeInHierarchy) return false;
				return loop || Time.time - m_StartTime < clip.length;
			}
		}

		public void Play()
		{
			m_Playing = clip != null;
			m_StartTime = Time.time;
		}

		public void Stop() { m_Playing = false; }

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		/// <summary>
		/// Empty body: nothing is played or tracked, so isPlaying is left as it was, while Unity
		/// plays the clip once at the source volume scaled by volumeScale, without replacing clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}
}
