// Stand-in for the Unity engine's Resources and TextAsset, read from the folder EngineHost.ResourcesPath: a path
// names a file without its extension; a .png/.jpg is a Texture2D (or a Sprite over the whole picture, pivot in
// the centre), any other file a TextAsset. A GameObject is the prefab the host registered under that path
// (EngineHost.RegisterPrefab), else, when asked for by type, a blank placeholder named after the path.
// What is missing answers null. Loaded assets are kept, so a path answers the same object each time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }

		public byte[] bytes { get { return m_Bytes; } }

		public string text
		{
			get { using (StreamReader r = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true)) return r.ReadToEnd(); }
		}

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			if (type == typeof(GameObject) || type == typeof(Object)) {
				GameObject prefab = EngineHost.Prefab(path, type == typeof(GameObject));
				if (prefab != null) return prefab;
				if (type == typeof(GameObject)) return null;
			}
			string file = FindFile(path, type);
			if (file == null) return null;
			bool image = IsImage(file);
			if (image && type == typeof(Sprite)) return Cached(file + "|Sprite", () => {
				Texture2D tex = (Texture2D)Load(path, typeof(Texture2D));
				return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			});
			if (image && type.IsAssignableFrom(typeof(Texture2D))) return Cached(file, () => {
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(File.ReadAllBytes(file));
				return tex;
			});
			if (!image && type.IsAssignableFrom(typeof(TextAsset))) return Cached(file, () => new TextAsset(File.ReadAllBytes(file)));
			return null;
		}

		/// <summary>Every asset of the type in the folder at path (not its subfolders), or the one file at path.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> list = new List<T>();
			string dir = Path.Combine(EngineHost.ResourcesPath, path);
			if (Directory.Exists(dir)) {
				List<string> names = new List<string>();
				foreach (string f in Directory.GetFiles(dir)) {
					string n = Path.GetFileNameWithoutExtension(f);
					if (!f.EndsWith(".meta") && !names.Contains(n)) names.Add(n);
				}
				names.Sort(StringComparer.Ordinal);
				foreach (string n in names) {
					T t = Load<T>(path.TrimEnd('/') + "/" + n);
					if (t != null) list.Add(t);
				}
			} else {
				T t = Load<T>(path);
				if (t != null) list.Add(t);
			}
			return list.ToArray();
		}

		static Object Cached(string key, Func<Object> make)
		{
			Object o;
			if (s_Cache.TryGetValue(key, out o) && o != null) return o;
			o = make();
			o.name = Path.GetFileNameWithoutExtension(key.Split('|')[0]);
			s_Cache[key] = o;
			return o;
		}

		static bool IsImage(string file)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			return ext == ".png" || ext == ".jpg" || ext == ".jpeg";
		}

		// The file named path (its extension left out, letters in any case, as Unity's asset paths) whose kind
		// fits the type asked for: an image for a texture or sprite, any other file for a TextAsset.
		static string FindFile(string path, Type type)
		{
			string full = Path.Combine(EngineHost.ResourcesPath, path);
			string dir = Path.GetDirectoryName(full);
			string name = Path.GetFileName(full);
			if (name.Length == 0 || !Directory.Exists(dir)) return null;
			if (File.Exists(full)) return full;
			string[] found = Directory.GetFiles(dir);
			Array.Sort(found, StringComparer.Ordinal);
			bool wantImage = typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite);
			bool wantText = type == typeof(TextAsset);
			foreach (string f in found) {
				if (f.EndsWith(".meta") || !string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) continue;
				if ((wantImage && !IsImage(f)) || (wantText && IsImage(f))) continue;
				return f;
			}
			return null;
		}
	}
}
