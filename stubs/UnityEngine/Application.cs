// Stand-in for the Unity engine's Application (settings from EngineHost, scene loads at the end of the frame,
// Quit as a request to the host, OpenURL printed, CaptureScreenshot as a blank PNG of the screen's size),
// AsyncOperation, RuntimePlatform and SystemLanguage.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum SystemLanguage { English = 10, Japanese = 22 }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		public static string persistentDataPath
		{
			get {
				Directory.CreateDirectory(EngineHost.PersistentDataPath);
				return EngineHost.PersistentDataPath;
			}
		}

		public static SystemLanguage systemLanguage { get { return EngineHost.Language; } }

		public static RuntimePlatform platform
		{
			get {
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}

		public static int targetFrameRate { get; set; } = -1;

		public static string loadedLevelName { get { return EngineHost.CurrentScene; } }

		public static void LoadLevel(string name) { EngineHost.RequestLoad(name); }

		public static AsyncOperation LoadLevelAsync(string levelName) { return EngineHost.RequestLoad(levelName); }

		public static void Quit() { EngineHost.QuitRequested = true; }

		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }

		/// <summary>A relative name is put in persistentDataPath, as on the phones the game was made for.</summary>
		public static void CaptureScreenshot(string filename)
		{
			BlankScreenshot.WriteBlankPng(Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename));
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>The scripts only name this namespace (a using directive); scenes load through Application.</summary>
	public static class SceneManager { }
}
