// Stand-in for the Unity engine's Input: keys as the host gave them for this frame (EngineHost.KeyDown / KeyUp),
// Touch, TouchPhase and the KeyCodes the scripts use. There is no touch screen and no scroll wheel: no touches,
// no scroll.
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
		public Vector2 position { get; }
		public TouchPhase phase { get; }
	}

	public static class Input
	{
		public static bool GetKey(KeyCode key) { return EngineHost.s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return EngineHost.s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return EngineHost.s_Up.Contains(key); }
		static readonly Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
	}
}
