// Stand-in for the Unity engine's Input: keys, touches and the scroll wheel as the host gave them for this frame
// (EngineHost.KeyDown / KeyUp / SetTouches / MouseScroll), Touch, TouchPhase and the KeyCodes the scripts use.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119,
		RightArrow = 275, LeftArrow = 276, LeftShift = 304
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		public static bool GetKey(KeyCode key) { return EngineHost.s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return EngineHost.s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return EngineHost.s_Up.Contains(key); }
		public static int touchCount { get { return EngineHost.s_Touches.Length; } }
		public static Touch GetTouch(int index) { return EngineHost.s_Touches[index]; }
		public static Vector2 mouseScrollDelta { get { return EngineHost.s_Scroll; } }
	}
}
