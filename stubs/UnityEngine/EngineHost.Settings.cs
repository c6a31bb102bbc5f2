// Stand-in of the Unity engine: the host-facing side (settings). The host (example/, tests/) drives the
// engine through EngineHost; the game's scripts never call it. Settings come from environment variables
// so that they are known before the first script's static initializer reads Application.persistentDataPath.
using System;
using System.IO;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		static string Env(string name, string fallback)
		{
			string v = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(v) ? fallback : v;
		}

		/// <summary>Application.persistentDataPath (GAME_SAVE_DIR, default ./save).</summary>
		public static string PersistentDataPath = Path.GetFullPath(Env("GAME_SAVE_DIR", "save"));
		/// <summary>The Resources folder (GAME_RESOURCES, default src/Resources found upwards from the working folder).</summary>
		public static string ResourcesPath = Env("GAME_RESOURCES", FindResources());
		/// <summary>Application.systemLanguage (GAME_LANGUAGE: English or Japanese).</summary>
		public static SystemLanguage Language = Env("GAME_LANGUAGE", "English") == "Japanese" ? SystemLanguage.Japanese : SystemLanguage.English;
		/// <summary>Screen.width and Screen.height (GAME_SCREEN, WxH).</summary>
		public static int ScreenWidth = int.Parse(Env("GAME_SCREEN", "1136x640").Split('x')[0]);
		public static int ScreenHeight = int.Parse(Env("GAME_SCREEN", "1136x640").Split('x')[1]);
		/// <summary>Whether WebCamTexture.devices lists a camera (GAME_CAMERA: 1 or 0).</summary>
		public static bool HasCamera = Env("GAME_CAMERA", "1") == "1";
		/// <summary>Where WWW sends the scripts' https://api.example/ addresses (GAME_SERVER, default http://127.0.0.1:5080/).</summary>
		public static string ServerUrl = Env("GAME_SERVER", "http://127.0.0.1:5080/");

		static string FindResources()
		{
			string dir = Directory.GetCurrentDirectory();
			while (dir != null) {
				string p = Path.Combine(dir, "src", "Resources");
				if (Directory.Exists(p)) return p;
				dir = Path.GetDirectoryName(dir);
			}
			return Path.GetFullPath("Resources");
		}

		/// <summary>For scene builders: a listener as Unity's inspector stores it with the scene (it survives RemoveAllListeners).</summary>
		public static void AddPersistentListener(Events.UnityEvent unityEvent, Events.UnityAction call) { unityEvent.AddPersistentCall(call); }

		public static void AddPersistentListener<T0>(Events.UnityEvent<T0> unityEvent, Events.UnityAction<T0> call) { unityEvent.AddPersistentCall(call); }

		/// <summary>For the host sending a contact: the collision with <paramref name="other"/>, the collider that was hit.</summary>
		public static Collision2D Collision(Collider2D other) { return new Collision2D(other); }

		/// <summary>Maps a script's https://api.example/... address to the server setting.</summary>
		public static string MapUrl(string url)
		{
			const string prefix = "https://api.example/";
			if (url != null && url.StartsWith(prefix)) return ServerUrl.TrimEnd('/') + "/" + url.Substring(prefix.Length);
			return url;
		}
	}
}
