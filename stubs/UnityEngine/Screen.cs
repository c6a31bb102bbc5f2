// Stand-in for the Unity engine's Screen: the size from the host's settings (EngineHost.ScreenWidth/Height).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return EngineHost.ScreenWidth; } }
		public static int height { get { return EngineHost.ScreenHeight; } }
	}
}
