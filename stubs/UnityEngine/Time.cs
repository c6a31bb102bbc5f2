// Stand-in for the Unity engine's Time: a fixed frame of 1/60 s scaled by timeScale; EngineHost.Step advances
// time; realtimeSinceStartup is the real clock.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameSeconds = 1f / 60f;
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();

		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get { return FrameSeconds * timeScale; } }
		public static float fixedDeltaTime { get { return FrameSeconds * timeScale; } }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
	}
}
